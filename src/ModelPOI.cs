/*
 * Data asset for a point of interest. Besides the title, text, image and video fields, it keeps an
 * ordered, inspector-hidden list of POIElement entries that the methods below build up and trim.
 * Each element holds text, an image, or a video with a sprite, and descriptionAt labels it by its
 * text or its asset's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

[CreateAssetMenu(fileName = "newModelPOI", menuName = "App Data/new model POI", order = 3)]
public class ModelPOI : ScriptableObject
{
    public string title;

    [HideInInspector]
    public List<POIElement> elements;

    #region Text
    [TextArea (15, 20)]
    public string text;
    #endregion

    public Sprite image;

    public VideoClip video;

    #region Elements methods
    public void addText(string text)
    {
        elements.Add(new POIElement(text));
    }

    public void addText(string text, int index)
    {
        elements.Insert(index, new POIElement(text));
    }

    public void addImage(Sprite image)
    {
        elements.Add(new POIElement(image));
    }

    public void addVideo(VideoClip video, Sprite image)
    {
        elements.Add(new POIElement(video, image));
    }

    /// <summary>
    /// Null-safe, so an asset whose list was never created reports 0 instead of throwing.
    /// </summary>
    public int elementCount => elements?.Count ?? 0;

    public void removeLast()
    {
        if(elements.Count > 0)
        {
            elements.RemoveAt(elements.Count - 1);
        }
    }

    public void removeAll()
    {
        // Replaces the list rather than clearing it, which also creates the list when it was null.
        elements = new List<POIElement>();
    }

    public void removeAt(int index)
    {
        elements.RemoveAt(index);
    }

    public string descriptionAt(int i)
    {
        // Indexes at or past the end give null, but a negative index still reaches the list and
        // throws.
        if(i < elements.Count) return elements[i].description();
        return null;
    }
    #endregion
}

[System.Serializable]
public class POIElement
{
    public string text;
    public Sprite image;
    public VideoClip video;

    public enum Type
    {
        Text, Image, Video
    }

    public POIElement.Type type;

    /// <summary>
    /// Each constructor nulls the fields it does not use and sets type, which description relies on
    /// to pick the field to read.
    /// </summary>
    public POIElement(string text)
    {
        this.text = text;
        video = null;
        image = null;

        type = Type.Text;
    }

    public POIElement(Sprite image)
    {
        text = null;
        video = null;
        this.image = image;

        type = Type.Image;
    }

    public POIElement(VideoClip video, Sprite image)
    {
        text = null;
        this.video = video;
        this.image = image;

        type = Type.Video;
    }

    public string description()
    {
        switch(type)
        {
            case Type.Text:
                return text;
            case Type.Image:
                return this.image.name;
            case Type.Video:
                return this.video.name;
            default:
                return null;
        }
    }
}
