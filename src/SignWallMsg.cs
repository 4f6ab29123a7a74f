/*
 * Keeps a TextMeshPro in step with the "Messages/" translation of textMessageID, filling it once
 * in Start and again whenever I2 Localization raises its localize event, unless updateTextMsg is
 * false.
 */
using UnityEngine;
using TMPro;

public class SignWallMsg : MonoBehaviour
{
    [SerializeField] private bool updateTextMsg = true;
    [SerializeField] private string textMessageID;
    [SerializeField] private TextMeshPro myText;

    private void OnEnable()
    {
        // Removing before adding means repeated enables never register the handler twice;
        // delegates compare equal by target and method, so a new delegate still removes the old
        // one.
        I2.Loc.LocalizationManager.OnLocalizeEvent -=new  I2.Loc.LocalizationManager.OnLocalizeCallback(OnLocalize);
        I2.Loc.LocalizationManager.OnLocalizeEvent += new I2.Loc.LocalizationManager.OnLocalizeCallback(OnLocalize);
    }

   private void OnDisable()
   {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= new I2.Loc.LocalizationManager.OnLocalizeCallback(OnLocalize);
   }

   private void Start()
   {
        OnLocalize();
   }

   void OnLocalize()
   {
        // We are ignoring LocalizationManager.CurrentLanguageCode for now, but allows us to refresh translation when event is send.
        if (!updateTextMsg) return;

        myText.text = I2.Loc.LocalizationManager.GetTranslation("Messages/" + textMessageID);
   }
}
