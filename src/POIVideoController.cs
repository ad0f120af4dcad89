/*
 * Plays a video clip inside a container that is shown for the playback and hidden again
 * afterwards. PlayVideo shows the container with a black image and starts a coroutine. The
 * coroutine routes audio through the AudioSource, waits for preparation and sizes the RawImage to
 * the container width. It then plays, waits until the player stops and hides the container.
 * StopVideo stops both players and hides the container at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Video;

public class POIVideoController : MonoBehaviour
{
    public RectTransform videoContainer;
    public RawImage image;
    public VideoPlayer videoPlayer;
    public AudioSource audioSource;

    void Start()
    {

    }

    public void PlayVideo(VideoClip video)
    {
        // Stays black while the player prepares, so no earlier frame shows.
        image.color = Color.black;
        videoContainer.gameObject.SetActive(true);
        StartCoroutine(playVideo(video));
    }

    private IEnumerator playVideo(VideoClip video)
    {
        videoPlayer.playOnAwake = false;
        audioSource.playOnAwake = false;

        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        videoPlayer.EnableAudioTrack(0, true);
        // Audio track 0 goes to audioSource, which is started together with the video below.
        videoPlayer.SetTargetAudioSource(0, audioSource);

        // With a null clip the player keeps whatever source it already had.
        if (video != null)
        {
            videoPlayer.source = VideoSource.VideoClip;
            videoPlayer.clip = video;
        }

        videoPlayer.Prepare();
        // Polls once per frame until preparation finishes.
        while (!videoPlayer.isPrepared)
        {
            yield return 0;
        }
        Debug.Log("[JWST-Debug] Done Preparing Video");


        image.texture = videoPlayer.texture;
        // Height over width of the prepared frames, so a source the player already had works too:
        // for example 1080 over 1920 is 0.5625, so a 800 wide container gives a 450 high image.
        float ratio = (float)videoPlayer.texture.height / (float)videoPlayer.texture.width;
        image.rectTransform.sizeDelta = new Vector2(Mathf.Abs(videoContainer.rect.width), Mathf.Abs(videoContainer.rect.width) * ratio);
        image.color = Color.white;

        videoPlayer.Play();
        audioSource.Play();
        Debug.Log("[JWST-Debug] Playing Video");
        // Also ends once StopVideo has stopped the player, and the container is hidden again
        // afterwards.
        while (videoPlayer.isPlaying)
        {
            yield return null;
        }
        Debug.Log("[JWST-Debug] Done Playing Video");
        videoContainer.gameObject.SetActive(false);
    }

    public void StopVideo()
    {
        videoPlayer.Stop();
        audioSource.Stop();
        videoContainer.gameObject.SetActive(false);
    }
}
