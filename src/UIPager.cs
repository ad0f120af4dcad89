/*
 * Builds a centered row of page dot buttons. Refresh rebuilds one button per page, giving
 * SelectedPage the selected sprite. A click passes its page index to OnSelectPage.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPager : MonoBehaviour
{
    public Sprite UnselectedSprite;
    public Sprite SelectedSprite;

    public int PageCount = 3;
    public float DotDistance = 100;
    public int SelectedPage = 0;
    private List<Button> buttons = new List<Button>();

    [System.Serializable]
    public class PagerEvent : UnityEvent<int> { }
    public PagerEvent OnSelectPage;

    void Start()
    {
        Refresh();
    }

    void Update()
    {

    }

    public void Refresh()
    {
        // With zero pages the existing dots are left as they are.
        if (PageCount == 0)
            return;

        foreach (Button b in buttons)
            Destroy(b.gameObject);

        buttons = new List<Button>();
        for (int i = 0; i < PageCount; i++)
        {
            GameObject go = new GameObject();
            go.transform.parent = transform;
            Button b = go.AddComponent<Button>();
            Image img = go.AddComponent<Image>();
            b.targetGraphic = img;

            // A fresh copy per iteration gives each listener its own index.
            int page = i;
            b.onClick.AddListener(() => { onSelectedPage(page); });

            buttons.Add(b);

            if (i == SelectedPage)
                img.sprite = SelectedSprite;
            else
                img.sprite = UnselectedSprite;
            
            img.SetNativeSize();

            // Centers the row, e.g. 3 pages 100 apart sit at -100, 0 and 100.
            img.rectTransform.localPosition = new Vector2(i * DotDistance - ((PageCount - 1) * DotDistance / 2), 0);
        }
    }

    private void onSelectedPage(int i)
    {
        if (OnSelectPage != null)
            OnSelectPage.Invoke(i);
    }
}
