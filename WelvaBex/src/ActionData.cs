/// <summary>
/// Holds one settable Type string that names an action.
/// </summary>
public class ActionData
{
	public string Type{ get; set; }
}
