/*
 * Shows the version, and lets the user type a numeric registration code on on-screen digit
 * buttons, check it, and see either the code entry or a thank-you label. OnEnable clears the code,
 * and UpdateRegisteredState swaps the two labels from the stored registration flag.
 */
using UnityEngine;

public class DialogInformations : MonoBehaviour
{
    public GameObject mainToolBar;
    private MainToolbarController _mainToolBar = null;
    
    public UILabel version;

    public GameObject closeButton;

    public GameObject labelCode;
    private UILabel _code;

    public GameObject labelThanks;
    
    void Awake()
    {
        if (mainToolBar != null)
        {
            _mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
        }
        
        if (labelCode != null)
        {
            _code = labelCode.GetComponent<UILabel>();
        }
        
        // The label text is built from the version string in UserPreferences.
        version.text = "Mahjong In Poculis v" + UserPreferences.GetVersion();
    }

    public void CloseDialog()
    {
        // Hidden on close and shown again in OnEnable, so a second click cannot close another
        // dialog.
        closeButton.SetActive(false); // prevent multi click on close btn
        _mainToolBar.CloseTopDialog(true);
    }

    public void OnEnable()
    {
        closeButton.SetActive(true); // prevent multi click on close btn

        _code.text = string.Empty;
        UpdateRegisteredState();
    }

    public void CheckRegistrationCode()
    {
        if (IsSerialValid())
        {
            Debug.LogError("ok code");
            UserPreferences.SetIsRegistered();
        }
        else
        {
            Debug.LogWarning("BAD code");
        }

        UpdateRegisteredState();
    }

    private bool IsSerialValid()
    {
        bool isValid = false;

        if (_code != null)
        {
            string inputCode = _code.text;
            if (!string.IsNullOrEmpty(inputCode))
            {
                int l = inputCode.Length;
                // Only codes of 2 to 39 characters are checked.
                if (l > 1 && l < 40)
                {
                    char zero = '0';
                    // check sum is ok
                    int sum = 0;
                    for (int i = 0, lTop = inputCode.Length; i < lTop; i++)
                    {
                        // Each character's offset from '0' is added up, so for digits this is the
                        // digit sum.
                        sum = sum + (((int) inputCode[i]) - zero);
                    }
                
                    // A code is accepted when the sum is exactly 40. For example, "55555555" gives
                    // eight times 5, which is 40. Acceptance also sets the registered flag and
                    // marks the registration to be sent.
                    if (sum == 40)
                    {
                        UserPreferences.SetIsRegistered();
                        UserPreferences.SetNeedToSendRegistration(true);
                        isValid = true;
                    }
                }
            }
        }
        else
        {
            Debug.LogError("_code is null");
        }

        return isValid;
    }

    private void UpdateRegisteredState()
    {
        if (UserPreferences.IsRegistered())
        {
            labelCode.SetActive(false);
            labelThanks.SetActive(true);
        }
        else
        {
            labelCode.SetActive(true);
            labelThanks.SetActive(false);
        }
    }

    private void AddToCode(int p_number)
    {
        if (_code.text == null)
            _code.text = string.Empty;
        // Text longer than 15 characters is cut to 15 before a digit is appended, so the code
        // never exceeds 16 characters.
        if (_code.text.Length > 15)
            _code.text = _code.text.Substring(0, 15);
        
        _code.text = _code.text + p_number;
    }
    
    /*
     * Input Event handlers
     * */
    public void OnButton1()
    {
        AddToCode(1);
    }

    public void OnButton2()
    {
        AddToCode(2);
    }

    public void OnButton3()
    {
        AddToCode(3);
    }

    public void OnButton4()
    {
        AddToCode(4);
    }

    public void OnButton5()
    {
        AddToCode(5);
    }

    public void OnButton6()
    {
        AddToCode(6);
    }
    
    public void OnButton7()
    {
        AddToCode(7);
    }
    
    public void OnButton8()
    {
        AddToCode(8);
    }
    
    public void OnButton9()
    {
        AddToCode(9);
    }
    
    public void OnButtonReset()
    {
        _code.text = string.Empty;
    }
}
