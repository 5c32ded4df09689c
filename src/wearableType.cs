/// <summary>
/// Kind of a wearable item.
/// </summary>
public enum wearableType
{
}
