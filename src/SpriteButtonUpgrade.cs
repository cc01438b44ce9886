/// <summary>
/// Shop button with a plus or tick icon on a child.
/// </summary>
public class SpriteButtonUpgrade : SpriteButton
{
	public void SetIcon(ExtraIcon.Type _type)
	{
		GetComponentInChildren<ExtraIcon>(true).Set(_type);
	}
}
