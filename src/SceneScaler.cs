using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slider handler that applies one uniform scale and shows it with one decimal.
/// </summary>
public class SceneScaler : MonoBehaviour
{
    public Text text;
    public GameObject ObjectToScale;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void onChange(float value)
    {
        text.text = value.ToString("0.0");
        ObjectToScale.transform.localScale = new Vector3(value, value, value);
    }
}
