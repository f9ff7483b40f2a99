/*
 * Edits the current player's name, email and photo, and saves them locally and on the server when
 * the dialog closes. OnEnable reads the current player ID from UserPreferences, fills the labels
 * and starts an asynchronous load of the saved photo into uiTexture. Update tints invalid names or
 * emails red on every frame. CloseDialog runs IsWorkingPlayerNeedToBeSaved, then
 * SaveWorkingPlayer, which stores the edited PlayerDefinition and may start a create/update
 * request. isWaitingResultFromServer stays set from the start of that request until
 * OnPlayerCreatedOrUpdated runs.
 */
using UnityEngine;
using System;
using System.IO;

public class DialogCreatePlayer : MonoBehaviour
{
    public GameObject mainToolBar;
    private MainToolbarController _mainToolBar = null;
    
    public GameObject dialogChangeTheme;
    private DialogChangeTheme _dialogChangeTheme = null;
    
    public UITexture uiTexture;

    public UIPanel clippingPanelForWebCam;
    public UIButton cancelPhotoButton;
    public UILabel labelTakeAPhoto;
    public UILabel labelPlayerName;
    public UILabel labelPlayerEmail;    
    public GameObject buttonOk;
    public GameObject buttonSwitchCamera;
    public GameObject buttonTakePhoto;    

    static private readonly int PHOTO_SIZE = 256;
    static private readonly int WEBCAM_SIZE = 256;
    
    private String workingPlayerId = null;
    private WebServerStatsCREATE_UPDATE_PLAYER webServerCreateUpdatePlayer = null;

    private float webCamClippingRect = 1.0f;
    
    /// <summary>
    /// When set, this forces a save and a server request even if the name and email are unchanged.
    /// SaveWorkingPlayer clears it after each save.
    /// </summary>
    private bool isANewWebCamPhotoTaken = false;
    
    /// <summary>
    /// False while OnEnable is filling the dialog, so IsWorkingPlayerNeedToBeSaved reports nothing
    /// to save until the labels hold the stored values.
    /// </summary>
    private bool isInitialized = false;

    // lock while sending an update request to server and for waiting the response    
    private bool isWaitingResultFromServer = false;

    public bool IsWaitingResultFromServer()
    {
        return isWaitingResultFromServer;
    }
	
    void Awake()
    {
        if (mainToolBar != null)
        {
            _mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
        }
        
        if (dialogChangeTheme != null)
        {
            _dialogChangeTheme = dialogChangeTheme.GetComponent<DialogChangeTheme>();
        }
    }
    
    void Start()
    {
    }
    
    void OnEnable()
    {
        // Cleared first so that nothing triggered during the reset below is treated as a user
        // edit.
        isInitialized = false;
    
        buttonTakePhoto.SetActive(false);

        // Every later lookup in this dialog (photo path, PlayerDefinition, save) is keyed by this
        // ID.
        workingPlayerId = UserPreferences.GetCurrentPlayerID();

        ShowButtonCancelPhoto(false);
        buttonSwitchCamera.SetActive(false);

        ShowGlobalButtonsOk(true);

        LoadSavedPlayerPhoto();
        
        PlayerDefinition pd = UserPreferences.GetPlayerDefinition(workingPlayerId);
        if (pd != null)
        {
            labelPlayerName.text = pd.GetName();
            labelPlayerEmail.text = pd.GetEmail();
        }

        isInitialized = true;
    }
    
    private bool _isEmailColorInvalid = false;
    private bool _isPlayerInvalid = false;
    void Update()
    {
        // update color for name text
        String lCurrentName = labelPlayerName.text;
        // A name of length 0 or 1 is not checked, so it keeps its previous colour.
        if (lCurrentName.Length > 1)
        {
            // The name is normalised the same way it will be stored, with spaces turned into
            // underscores and '|' removed, so that only the stored form is validated.
            lCurrentName = lCurrentName.Replace(" ", "_").Replace("|", string.Empty);
            if (!PlayerDefinition.IsPlayerNameValid(lCurrentName))
            {
                _isPlayerInvalid = true;
                labelPlayerName.color = new Color(0.8f, 0f, 0f, 1f);
            }
            else if (_isPlayerInvalid)
            {
                _isPlayerInvalid = false;
                labelPlayerName.color = new Color(1f, 1f, 1f, 1f);
            }
        }

        // update color for email text
        if ((labelPlayerEmail != null)
        && (labelPlayerEmail.text.Length > 0)
        && (!PlayerDefinition.IsEmailValid(labelPlayerEmail.text)))
        {
            // The _isEmailColorInvalid flag makes the colour change only on a transition. An empty
            // email counts as valid and goes back to white.
            if (!_isEmailColorInvalid)
            {
                _isEmailColorInvalid = true;
                labelPlayerEmail.color = new Color(0.8f, 0f, 0f, 1f);
            }
        }
        else if (_isEmailColorInvalid)
        {
            _isEmailColorInvalid = false;
            labelPlayerEmail.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    public void OnCancelPhoto()
    {
        ShowButtonCancelPhoto(false);
        buttonSwitchCamera.SetActive(false);
        ChangeTakeAPhotoLabel(false);
        ShowGlobalButtonsOk(true);
		
        LoadSavedPlayerPhoto();
    }

    void OnLocalize()
    {
		UserPreferences.SetCurrentLanguage(Localization.language);
    }

    public void CloseDialog()
    {
        // A save is needed only when something actually changed, so closing an untouched dialog
        // sends nothing to the server.
        if (IsWorkingPlayerNeedToBeSaved())
        {
            SaveWorkingPlayer();
        }

        // The player combo is refreshed after the save so it shows the new name.
        _dialogChangeTheme.InitializePlayerCombo();
        
        _mainToolBar.CloseTopDialog(true);
        // If no other dialog is waiting to close, control goes back to the theme dialog.
        if (_mainToolBar.GetClosingStackSize() == 0)
        {
            _mainToolBar.OpenChangeThemeDialog();
        }
    }

    // if ever this player has been created on server, then directly update informations on it
    // else we need to upload it
    // sanitize informations
    private void SaveWorkingPlayer()
    {
        String lStrPlayerName = this.labelPlayerName.text;
        String lStrPlayerEmail = this.labelPlayerEmail.text;

        // A typed name may equal one of the four reserved player identifiers while belonging to a
        // different slot. In that case an underscore and a random number are appended. For
        // example, typing the identifier of slot 1 while editing slot 0 stores that identifier
        // plus "_" and a number.
        if (((lStrPlayerName == UserPreferences.IDENTIFIER_PLAYER_0)&&(workingPlayerId != UserPreferences.IDENTIFIER_PLAYER_0))
        || ((lStrPlayerName == UserPreferences.IDENTIFIER_PLAYER_1)&&(workingPlayerId != UserPreferences.IDENTIFIER_PLAYER_1))
        || ((lStrPlayerName == UserPreferences.IDENTIFIER_PLAYER_2)&&(workingPlayerId != UserPreferences.IDENTIFIER_PLAYER_2))
        || ((lStrPlayerName == UserPreferences.IDENTIFIER_PLAYER_3)&&(workingPlayerId != UserPreferences.IDENTIFIER_PLAYER_3)))
        {
            lStrPlayerName = lStrPlayerName + "_" + GlobalUtils.GetRandom(0, 1000);
        }

        byte[] photoResizedAndCompressed = null;
        PlayerDefinition pd = UserPreferences.GetPlayerDefinition(workingPlayerId);

        String nameBeforeChanged = pd.GetName();
        String emailBeforeChanged = pd.GetEmail();
        
        // update player description
        pd.SetName(lStrPlayerName.Replace(" ", "_"));
        pd.SetEmail(lStrPlayerEmail);
        // Application.systemLanguage is stored as the country, cut to at most 20 characters.
        String l_systemLanguage = Application.systemLanguage.ToString();
        if (l_systemLanguage != null) {
            if (l_systemLanguage.Length > 20)
                l_systemLanguage = l_systemLanguage.Substring(0, 20);
            pd.SetCountry(l_systemLanguage);
        }

        // The comparison is made after SetName, so the stored, underscore form is compared against
        // the old stored name.
        bool isNeedToUpdateOrCreateServer = (!nameBeforeChanged.Equals(pd.GetName()) || !emailBeforeChanged.Equals(pd.GetEmail()));

        // if a photo has been taken, compress picture to serialization
        {
            if (isANewWebCamPhotoTaken || isNeedToUpdateOrCreateServer)
            {
                // The server copy is marked stale before it is stored locally. The player then
                // still needs an upload even if the request below is not sent or fails.
                pd.SetIsUpdatedOnServer(false); // set isUpdatedOnServer = false => player need to be updated with current name & photo on server

                // update stored player definition
                UserPreferences.UpdatePlayerDefinition(workingPlayerId, pd);

                // encode displayed photo to upload it
                String playerPhotoPath = GlobalUtils.GetPlayerPhotoPath(workingPlayerId);
                // A PNG is only produced when a photo file already exists on disk. The bytes come
                // from the texture currently displayed, not from the file. Otherwise the request
                // carries null photo data.
                if ((playerPhotoPath != null)
                && (playerPhotoPath.Length > 0)
                && (uiTexture.mainTexture != null)
                && FilesUtils.IsFileExists(playerPhotoPath))
                {
                    photoResizedAndCompressed = ((Texture2D) uiTexture.mainTexture).EncodeToPNG();
                }
            }
        }

        // && binds tighter than ||, so a new photo alone triggers the request. A name or email
        // change triggers it only when pd.IsKeysDefined() is true.
        if (isANewWebCamPhotoTaken || pd.IsKeysDefined() && isNeedToUpdateOrCreateServer)
        {
            _mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.tryToTransmitDataToServer", 10, false);
            webServerCreateUpdatePlayer = new WebServerStatsCREATE_UPDATE_PLAYER(workingPlayerId, pd, photoResizedAndCompressed,
                                                                                 new Action<bool, String, PlayerDefinition>(OnPlayerCreatedOrUpdated));
            webServerCreateUpdatePlayer.UpdateFromServer();
            isWaitingResultFromServer = true;
        }
        
        isANewWebCamPhotoTaken = false;        
    }

    private void OnPlayerCreatedOrUpdated(bool p_isOK, String p_playerID, PlayerDefinition p_pd)
    {
        // The "transmitting" message shown in SaveWorkingPlayer is replaced by a 2-second success
        // or failure message.
        _mainToolBar.HideBottomInformation(this.gameObject);
        
        if (p_isOK)
        {
            _mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.dataSuccessfullyTransmitted", 2, false);
        }
        else
        {
            _mainToolBar.ShowBottomInformation(this.gameObject, "bottomLine.applicationFailedToConnectToServer", 2, false);
        }

        isWaitingResultFromServer = false;
    }    
    
    /// <summary>
    /// The OK button is faded over 0.2 s. Showing activates it at once so the fade-in is visible.
    /// Hiding leaves it active until the tween ends, then DisableGlobalOk deactivates it.
    /// </summary>
    private void ShowGlobalButtonsOk(bool p_isShow)
    {
        if (buttonOk != null)
        {
            float lDestAlpha = p_isShow ? 1.0f : 0.0f;
            UITweener lTween = TweenAlpha.Begin(buttonOk, 0.2f, lDestAlpha);
            if (lDestAlpha <= 0.01f)
            {
                lTween.eventReceiver = this.gameObject;
                lTween.callWhenFinished = "DisableGlobalOk";
            }
            else
            {
                buttonOk.SetActive(true);
            }
        }
    }

    // callback called by tween alpha only to deactivate the ok button
    public void DisableGlobalOk()
    {
        buttonOk.SetActive(false);
    }

    private void LoadSavedPlayerPhoto()
    {
        // The texture is cleared first so the previous photo is not shown while the asynchronous
        // load runs.
        UpdateUITexture(null);
        String lStrPath = GlobalUtils.GetPlayerPhotoPath(workingPlayerId);
        // The load goes through MessageDispatcher with a local absolute path. Exactly one of the
        // two callbacks below then sets the texture.
        MessageDispatcher.Instance.postMessage(MessageDownloadFile.Create(new WWWIP(WWWIP.Type.TypeLocalMachineAbsolutePath, lStrPath, null),
            new Action<WWWIP>(OnPhotoSucceedLoading), new Action<WWWIP>(OnPhotoFailedLoading)));
    }
    protected void OnPhotoSucceedLoading(WWWIP p_wwwip)
    {
        // A 0x0 RGB24 texture without mipmaps is created as a target, and
        // TexturesUtils.loadContentIntoTexture fills it from the downloaded data.
        Texture2D player_photo_readOnly = new Texture2D(0, 0, TextureFormat.RGB24, false);
        player_photo_readOnly.name = "player photo";
        TexturesUtils.loadContentIntoTexture(p_wwwip, player_photo_readOnly);
        UpdateUITexture(player_photo_readOnly);
    }

    protected void OnPhotoFailedLoading(WWWIP p_wwwip)
    {
        // Without a saved photo the theme's default avatar is shown. If the theme has none, its
        // error texture is shown instead.
        Texture lDefaultAvatarTexture = ThemeManager.Instance.playerDefaultAvatarTexture;
        if (lDefaultAvatarTexture == null)
        {
            lDefaultAvatarTexture = ThemeManager.Instance.errorLoadingTexture;
        }

        UpdateUITexture(lDefaultAvatarTexture);
    }

    private void DeleteCurrentPlayerSavedPhoto()
    {
        String photoPath = GlobalUtils.GetPlayerPhotoPath(workingPlayerId);
        FilesUtils.DeleteFile(photoPath);
        
        Debug.Log("Player photo has been deleted");
    }

    private void ChangeTakeAPhotoLabel(bool p_isDisplaySavePhoto)
    {
        if (labelTakeAPhoto != null)
        {
            if (p_isDisplaySavePhoto)
            {
                labelTakeAPhoto.text = Localization.Get("dialog.createplayer.button.savePhoto");
            }
            else
            {
                labelTakeAPhoto.text = Localization.Get("dialog.createplayer.button.takeAPhoto");
            }
        }
    }

    private void ShowButtonCancelPhoto(bool p_isShow)
    {
        if (cancelPhotoButton != null)
        {
            cancelPhotoButton.gameObject.SetActive(p_isShow);
        }
    }

    private void UpdateUITexture(Texture p_tex)
    {
        if (uiTexture != null)
        {
            uiTexture.mainTexture = p_tex;
        }
    }

    /// <summary>
    /// This method has a side effect beyond its result: it may fill an empty name label, which
    /// SaveWorkingPlayer then reads. It returns true for a new photo, for a valid, non-empty email
    /// that differs from the stored one, or for a valid, non-empty name that differs from both the
    /// stored name and the player ID.
    /// </summary>
    private bool IsWorkingPlayerNeedToBeSaved()
    {
        bool lRetour = false;

        if (workingPlayerId != null && isInitialized)
        {
            PlayerDefinition pd = UserPreferences.GetPlayerDefinition(workingPlayerId);

            // check name not void and different
            String lCurrentName = labelPlayerName.text.Replace(" ", "_");
            String lCurrentEmail = labelPlayerEmail.text;
            if ((lCurrentName.Length > 0
            && lCurrentName != pd.GetName()
            && lCurrentName != workingPlayerId            
            && PlayerDefinition.IsPlayerNameValid(lCurrentName))
            || (lCurrentEmail.Length > 0
            && lCurrentEmail != pd.GetEmail()          
            && PlayerDefinition.IsEmailValid(lCurrentEmail)) // or has a new photo ?
            || isANewWebCamPhotoTaken)
            {
                if (labelPlayerName.text == null || labelPlayerName.text == string.Empty)
                {
                    // An empty name is replaced by the ID with its underscores removed. For
                    // example, an ID "p_2" would give "p2".
                    labelPlayerName.text = workingPlayerId.Replace("_", string.Empty);
                }                
                
                lRetour = true; // save is needed
            }
        }        
        return lRetour;
    }
}
