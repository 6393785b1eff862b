/// <summary>
/// The range a plate's speed is drawn from on one level.
/// </summary>
[System.Serializable]
public class SpeedData
{
    public int level;
    public float minimumSpeed;
    public float maximumSpeed;
}
