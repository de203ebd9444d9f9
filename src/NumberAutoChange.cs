/*
 * Shows a number on this object's TextMesh that grows at fixed intervals.
 */
using UnityEngine;

public class NumberAutoChange : MonoBehaviour
{
    private TextMesh textMesh;
    public float defaultNumber;
    public float changePerSecond = 3.5f;
    public float changeMinValue = 1.5f;
    public float changeMaxValue = 5.5f;

    private float elapsedTime;

    // Start is called before the first frame update
    void Start()
    {
        textMesh = GetComponent<TextMesh>();
        RefreshText();
    }

    // Update is called once per frame
    void Update()
    {
        elapsedTime += Time.deltaTime;
        // Every changePerSecond seconds the number rises by a random amount between changeMinValue
        // and changeMaxValue. Resetting to 0 drops that frame's overshoot.
        if (elapsedTime >= changePerSecond)
        {
            elapsedTime = 0;
            defaultNumber += Random.Range(changeMinValue, changeMaxValue);
            RefreshText();
        }
    }

    void RefreshText()
    {
        // One decimal place: 12.36 shows as 12.4.
        textMesh.text = string.Format("{0:0.0}",defaultNumber);
    }
}
