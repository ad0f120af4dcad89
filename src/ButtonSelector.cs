/*
 * Makes a set of buttons act as radio buttons by swapping an image between a selected and an
 * unselected sprite. Setting State to Selected pushes UnSelected onto every other member of
 * SelectionGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSelector : MonoBehaviour
{
    public Image TargetGraphic;
    public Sprite UnselectedSprite;
    public Sprite SelectedSprite;
    public ButtonSelector[] SelectionGroup;

    private SelectionState state;

    public void Select()
    {
        State = SelectionState.Selected;
    }

    public void Deselect()
    {
        State = SelectionState.UnSelected;
    }

    public SelectionState State
    {
        get
        {
            return state;
        }
        set
        {
            // Skipping unchanged states stops the group loop from recursing forever, because a
            // member that is already unselected does nothing when it is set again.
            if (state != value)
            {
                state = value;
                switch (state)
                {
                    case SelectionState.UnSelected:
                        TargetGraphic.sprite = null;
                        TargetGraphic.sprite = UnselectedSprite;
                        break;
                    case SelectionState.Selected:
                        TargetGraphic.sprite = SelectedSprite;
                        break;
                }

                if (state == SelectionState.Selected)
                {
                    foreach (ButtonSelector bs in SelectionGroup)
                    {
                        if (bs != this)
                        {
                            bs.State = SelectionState.UnSelected;
                        }
                    }
                }
            }
        }
    }
}
