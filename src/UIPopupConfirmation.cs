/// <summary>
/// A confirmation popup that adds nothing to the shared UIPopup behaviour.
/// </summary>
public class UIPopupConfirmation : UIPopup
{

}
