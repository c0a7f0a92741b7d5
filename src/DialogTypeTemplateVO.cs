/// <summary>
/// Dialog type template vo.
/// </summary>
public class DialogTypeTemplateVO
{
	/// <summary>
	/// Set only by the constructor; the instance does not change after registration.
	/// </summary>
	private string type;
	
	
	private IDialog dialog;
	
	private bool exclusive;

	/// <summary>
	/// Initializes a new instance of the <see cref="DialogTypeTemplateVO"/> class.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="dialog">Dialog.</param>
	/// <param name="exclusive">If set to <c>true</c> exclusive.</param>
	public DialogTypeTemplateVO(string type, IDialog dialog, bool exclusive)
	{
		this.type = type;
		this.dialog = dialog;
		this.exclusive = exclusive;
	}
	
	/// <summary>
	/// Gets the type.
	/// </summary>
	/// <value>The type.</value>
	public string Type
	{
		get 
		{
			return type; 
		}
	}
	
	/// <summary>
	/// Gets the dialog.
	/// </summary>
	/// <value>The dialog.</value>
	public IDialog Dialog
	{
		get 
		{
			return dialog; 
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="DialogTypeTemplateVO"/> is exclusive.
	/// </summary>
	/// <value><c>true</c> if exclusive; otherwise, <c>false</c>.</value>
	public bool Exclusive
	{
		get 
		{
			return exclusive; 
		}
	}
}
