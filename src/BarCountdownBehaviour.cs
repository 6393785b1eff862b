/*
 * Counts down from countTime, shrinking a bar's width and updating a label each frame, and raises
 * CountdownEnded once time runs out. Counting runs only after startOnAwake is set, either in the
 * Inspector or by SetCountTime, which also resets the remaining time.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarCountdownBehaviour : MonoBehaviour
{
    public delegate void CountdownEndHandler();
    public event CountdownEndHandler CountdownEnded;

    [SerializeField]
    private RectTransform progressImage;
    [SerializeField]
    private float countTime;
    [SerializeField]
    private Text countLabel;
    [SerializeField]
    private bool startOnAwake;

    public float CountTime
    {
        get { return countTime; }
        set { countTime = value; }
    }

    private float progressWidth;
    private float currentTime;
    private bool finished = false;

    void Start()
    {
        // The bar's width at Start is taken as full, so the bar must be at full size by then.
        progressWidth = progressImage.sizeDelta.x;
		SetCountLabel(currentTime.ToString());

		if (startOnAwake)
		{
			InitCounter();
		}
    }

	public void SetCountTime(float count)
	{
		countTime = count;
		startOnAwake = true;
		InitCounter();
	}

    void InitCounter()
    {
        currentTime = countTime;
    }

    void Update()
    {
		if (!startOnAwake)
			return;

        if (currentTime >= 0.0f)
        {
            // Width follows the remaining fraction: full width 300, countTime 10 and currentTime 4
            // give 120.
            float progressStep = Mathf.Lerp(0, progressWidth, currentTime / countTime);
            progressImage.sizeDelta = new Vector2(progressStep, progressImage.sizeDelta.y);
            // The {0:0} format rounds, so 4.6 seconds shows "5".
            string countdownText = string.Format("{0:0}", currentTime);
            SetCountLabel(countdownText);
            currentTime -= Time.deltaTime;
        }
        else if (!finished)
        {
            // finished is never reset, so CountdownEnded fires at most once per component.
            finished = true;
            SetCountLabel("0");
            progressImage.sizeDelta = new Vector2(0f, progressImage.sizeDelta.y);
            OnCountdownEnded();
        }
    }

    private void OnCountdownEnded()
    {
        if (this.CountdownEnded != null)
        {
            this.CountdownEnded();
        }
    }

    private void SetCountLabel(string text)
    {
        if (countLabel != null)
        {
            countLabel.text = text;
        }
    }

}
