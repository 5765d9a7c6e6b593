/// <summary>
/// Base for dialog parameter objects; the protected constructor allows only subclasses.
/// </summary>
public class ConfirmLayoutParams
{
	protected ConfirmLayoutParams()
	{
		
	}
}
