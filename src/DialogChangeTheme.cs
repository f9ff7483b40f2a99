using UnityEngine;

/// <summary>
/// The theme dialog (changeThemePanel): one button per theme, and the player combo shown beside
/// it on changeThemePanelCombos.
/// </summary>
public class DialogChangeTheme : MonoBehaviour
{
    public GameObject mainToolBar;
    private MainToolbarController _mainToolBar = null;

    /// <summary>
    /// The player combo; its selection change is sent to OnSelectionChange.
    /// </summary>
    public UIPopupList playerCombo;

    private static readonly string[] PLAYER_IDS = {
        UserPreferences.IDENTIFIER_PLAYER_0,
        UserPreferences.IDENTIFIER_PLAYER_1,
        UserPreferences.IDENTIFIER_PLAYER_2,
        UserPreferences.IDENTIFIER_PLAYER_3
    };

    void Awake()
    {
        if (mainToolBar != null)
        {
            _mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
        }
    }

    void OnEnable()
    {
        InitializePlayerCombo();
    }

    /// <summary>
    /// Fills the combo with the four players' names, in player order, and selects the current one.
    /// A player with no stored definition shows its identifier.
    /// </summary>
    public void InitializePlayerCombo()
    {
        string currentPlayerID = UserPreferences.GetCurrentPlayerID();
        playerCombo.items.Clear();
        for (int i = 0; i < PLAYER_IDS.Length; i++)
        {
            PlayerDefinition pd = UserPreferences.GetPlayerDefinition(PLAYER_IDS[i]);
            playerCombo.items.Add(pd != null ? pd.GetName() : PLAYER_IDS[i]);
        }
        playerCombo.value = playerCombo.items[System.Array.IndexOf(PLAYER_IDS, currentPlayerID)];
    }

    /// <summary>
    /// The player whose name is chosen in the combo becomes the current player.
    /// </summary>
    public void OnSelectionChange(string p_item)
    {
        int index = playerCombo.items.IndexOf(p_item);
        if (index >= 0)
        {
            UserPreferences.SetCurrentPlayerID(PLAYER_IDS[index]);
        }
    }

    public void OnButtonThemeAsian()
    {
        SelectTheme("asian");
    }

    public void OnButtonThemeHalloween()
    {
        SelectTheme("halloween");
    }

    public void OnButtonThemeEaster()
    {
        SelectTheme("easter");
    }

    public void OnButtonThemeFuture()
    {
        SelectTheme("future");
    }

    public void OnButtonThemeWonderland()
    {
        SelectTheme("wonderland");
    }

    public void OnButtonThemeChristmas()
    {
        SelectTheme("christmas");
    }

    /// <summary>
    /// Makes the theme current and loads it, then leaves this dialog for the layout dialog.
    /// </summary>
    private void SelectTheme(string p_themeNameLowerCase)
    {
        UserPreferences.SetCurrentTheme(p_themeNameLowerCase);
        ThemeManager.Instance.LoadTheme(p_themeNameLowerCase);

        _mainToolBar.CloseTopDialog(true);
        _mainToolBar.OpenChangeLayoutDialog();
    }

    public void CloseDialog()
    {
        _mainToolBar.CloseTopDialog(true);
    }
}
