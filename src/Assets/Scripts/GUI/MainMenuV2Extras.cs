/*
 * Runs the Extras menu screen: it localizes labels, starts store purchases, redeems promo codes
 * and rolls credits. Gamepad navigation moves a marker over the rows and, for code entry, over an
 * on-screen digit keyboard. Start subscribes to the promo code server and, outside premium builds,
 * to store events, and OnDestroy removes them under the same build test. A redeem request sets
 * checkingCode, and the server's success or failure callback clears it, so requests cannot
 * overlap. Both store events and a successful redeem call UpdatePurchaseButtons, which greys the
 * unlock row once levels are owned and resets the marker.
 */
using System;
using Assets.Scripts.GUI;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class MainMenuV2Extras : MonoBehaviour
{
    public Button BackButton;
    public InputField redeemCodeInput;
    public GameObject ControllerSelectedItem;
    public GameObject ControllerSelectedItemOSK;
    public Credits Credits;
    public Text HeaderText;
    public Text UnlockText;
    public Text RedeemText;
    public Text CreditsText;
    public Text RedeemKeyboard;
    public Button AdsButton;
    public Button UnlockButton;
    public GameObject AdsParent;
    public GameObject UnlockParent;
    public GameObject CreditsParent;
    public GameObject OnScreenKeyboard;
    public Button[] OnScreenKeyboardButtons;
    public MainMenuV2Options OptionsScreen;

    /// <summary>
    /// Product ids the promo code server may report on success; OnCodeRedeemSuccess treats any
    /// other id as a rejected code.
    /// </summary>
    private const string PromoCodeUnlockAll = "unlock_all";
    private const string PromoCodeUnlockLevels = "unlock_levels";
    private const string PromoCodeUnlockGfx = "unlock_gfx";

    /// <summary>
    /// Menu row under the gamepad marker; it is incremented and decremented freely and wrapped back
    /// into range by RepositionMarker.
    /// </summary>
    [SerializeField]
    private int _controllerItemIndex;
    /// <summary>
    /// Set by TryRedeem and cleared by either server callback, so redeem attempts made while a
    /// request is pending are ignored.
    /// </summary>
    private bool checkingCode;
    /// <summary>
    /// On the on-screen keyboard, _oskIndexV picks the row (0 digit keys, 1 submit, 2 cancel) and
    /// _oskIndexH picks a digit key 0 to 9 on row 0.
    /// </summary>
    private int _oskIndexH;
    private int _oskIndexV;
    private bool _oskIsOpen;

    /// <summary>
    /// Returns early once remove-ads is owned, so repeated clicks start no second purchase;
    /// PurchaseLevelsClick does the same for more levels.
    /// </summary>
    public void RemoveAdsClick()
    {
        if (WoboStoreHandler.IsRemoveAdsPurchased())
        {
            return;
        }

        WoboStoreHandler.PurchaseRemoveAds();
    }

    public void PurchaseLevelsClick()
    {
        if (WoboStoreHandler.IsMoreLevelsPurchased())
        {
            return;
        }

        WoboStoreHandler.PurchaseMoreLevels();
    }

    void Start()
    {
        HeaderText.text = "== " + Language.Get("MAINMENU_HEADER_EXTRAS") + " ==";
        UnlockText.text = Language.Get("MAINMENU_UNLOCKLEVELS");
        RedeemText.text = Language.Get("MAINMENU_REDEEMCODE");
        CreditsText.text = Language.Get("MAINMENU_SHOWCREDITS");
        OnScreenKeyboard.SetActive(false);

        // Premium builds have no store: the unlock row is hidden and credits moves to y 0, the
        // marker's slot for index 1 (200 - 1 * 200), which matches the two-row layout
        // RepositionMarker uses.
        if (GameManager.Instance.IsPremiumBuild)
        {
            UnlockParent.SetActive(false);
            Vector3 pos = new Vector3(CreditsParent.transform.localPosition.x, 0f, CreditsParent.transform.localPosition.z);
            CreditsParent.transform.localPosition = pos;
        }
        else
        {
            StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
            StoreEvents.OnItemPurchased += OnSoomlaItemPurchased;
            // If the store is already initialized, the buttons are refreshed now rather than
            // waiting for the initialization event.
            if (SoomlaStore.Initialized)
            {
                UpdatePurchaseButtons();
            }
        }

        // Promo code callbacks are subscribed in every build type.
        PromoCodeServer.instance.OnCodeRedeemSuccess += OnCodeRedeemSuccess;
        PromoCodeServer.instance.OnCodeRedeemFailure += OnCodeRedeemFailure;
    }


    private void OnSoomlaStoreInitialized()
    {
        UpdatePurchaseButtons();
    }

    private void OnSoomlaItemPurchased(PurchasableVirtualItem item, string custom)
    {
        UpdatePurchaseButtons();
    }

    /// <summary>
    /// Greys out and disables the unlock row once more levels are owned, then moves the marker back
    /// to row 0, since row 1 may now be skipped by gamepad navigation.
    /// </summary>
    public void UpdatePurchaseButtons()
    {
        bool moreLevelsIsPurchased = WoboStoreHandler.IsMoreLevelsPurchased();
        UnlockText.color = moreLevelsIsPurchased ? Color.grey : Color.white;
        UnlockButton.interactable = moreLevelsIsPurchased ? false : true;
        _controllerItemIndex = 0;
        RepositionMarker();
    }

    void OnDestroy()
    {
        PromoCodeServer.instance.OnCodeRedeemSuccess -= OnCodeRedeemSuccess;
        PromoCodeServer.instance.OnCodeRedeemFailure -= OnCodeRedeemFailure;
        if (!GameManager.Instance.IsPremiumBuild)
        {
            StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
            StoreEvents.OnItemPurchased -= OnSoomlaItemPurchased;
        }
    }

    /// <summary>
    /// Shows the menu marker only while a gamepad is connected and relabels the redeem key, since
    /// with a gamepad that key opens the on-screen keyboard instead of submitting.
    /// </summary>
    public void UpdateGamepad()
    {
        ControllerSelectedItem.SetActive(MainMenuV2.GamePadConnected);
        if (MainMenuV2.GamePadConnected)
        {
            RepositionMarker();
        }
        RedeemKeyboard.text = MainMenuV2.GamePadConnected ? ">>" : "[OK]";
    }

    /// <summary>
    /// Grants rewards by product id; an id matching none of the three constants shows the fail
    /// message. Every branch clears the input, and UpdatePurchaseButtons runs at the end so a
    /// granted level unlock greys its row.
    /// </summary>
    private void OnCodeRedeemSuccess(string productId)
    {
        checkingCode = false;
        if (PromoCodeUnlockAll.Equals(productId))
        {
            RedeemText.text = Language.Get("MAINMENU_REDEEM_LEVELS_ADS");
            redeemCodeInput.text = String.Empty;
            WoboStoreHandler.GiveMoreLevels();
            WoboStoreHandler.GiveRemoveAds();
        }
        else if (PromoCodeUnlockLevels.Equals(productId))
        {
            RedeemText.text = Language.Get("MAINMENU_REDEEM_LEVELS");
            redeemCodeInput.text = String.Empty;
            WoboStoreHandler.GiveMoreLevels();
        }
        else if (PromoCodeUnlockGfx.Equals(productId))
        {
            RedeemText.text = Language.Get("MAINMENU_REDEEM_GFX");
            redeemCodeInput.text = String.Empty;
            // Sets both the saved GameState flags and the live GameManager settings, enables the
            // options screen effect, refreshes that screen and saves.
            GameState.UnlockGfxOptions = true;
            GameState.UsePostprocessEffects = true;
            GameManager.Instance.UsePostprocess = true;
            GameState.UseSpecularShaders = true;
            GameManager.Instance.UseSpecularShaders = true;
            OptionsScreen.PostProcessEffects.enabled = true;
            OptionsScreen.UpdateOptionsDisplay();
            GameState.SaveData();
        }
        else
        {
            RedeemText.text = Language.Get("MAINMENU_REDEEM_FAIL");
            redeemCodeInput.text = String.Empty;
        }
        UpdatePurchaseButtons();
    }
    
    /// <summary>
    /// Inverts the selected key: dark background (50, 50, 50) with white text, while every other
    /// key gets a white background and dark text.
    /// </summary>
    private void OskHighlight(int index)
    {
        for (int i = 0; i < OnScreenKeyboardButtons.Length; i++)
        {
            if (i != index)
            {
                ColorBlock cb = OnScreenKeyboardButtons[i].colors;
                cb.normalColor = Color.white;
                OnScreenKeyboardButtons[i].colors = cb;
                Text b = OnScreenKeyboardButtons[i].GetComponentInChildren<Text>();
                b.color = new Color32(50, 50, 50, 255);
            }
            else
            {
                ColorBlock cb = OnScreenKeyboardButtons[i].colors;
                cb.normalColor = new Color32(50, 50, 50, 255);
                OnScreenKeyboardButtons[i].colors = cb;
                Text b = OnScreenKeyboardButtons[i].GetComponentInChildren<Text>();
                b.color = Color.white;
            }
        }
    }

    private void OnCodeRedeemFailure(string errorMsg)
    {
        checkingCode = false;
        // The server's error text is appended after the localized error prefix.
        RedeemText.text = Language.Get("MAINMENU_REDEEM_ERROR") +" "+ errorMsg;
        redeemCodeInput.text = String.Empty;
    }

    /// <summary>
    /// Starts code entry from a clean state: input and status cleared, keyboard marker on row 0 (y
    /// 200), key 0 highlighted, menu marker hidden.
    /// </summary>
    private void OpenOSK()
    {
        _oskIsOpen = true;
        redeemCodeInput.text = String.Empty;
        RedeemText.text = String.Empty;
        _oskIndexH = _oskIndexV = 0;
        ControllerSelectedItemOSK.transform.localPosition = new Vector3(ControllerSelectedItemOSK.transform.localPosition.x, 200 - (_oskIndexV * 200), ControllerSelectedItemOSK.transform.localPosition.z);
        ControllerSelectedItem.SetActive(false);
        OnScreenKeyboard.SetActive(true);
        OskHighlight(_oskIndexH);
    }

    public void CloseOSK()
    {
        _oskIsOpen = false;
        ControllerSelectedItem.SetActive(true);
        OnScreenKeyboard.SetActive(false);
    }

    /// <summary>
    /// The button name minus "Button" is the digit: "Button7" appends "7" and highlights index 7.
    /// Names must reduce to integers for int.Parse, and the button at array index n should be named
    /// for digit n, so the highlight matches the key that Update invokes.
    /// </summary>
    public void OnScreenKeyboardPressed(Button button)
    {
        redeemCodeInput.text += button.name.Replace("Button", String.Empty);
        _oskIndexH = int.Parse(button.name.Replace("Button", String.Empty));
        OskHighlight(_oskIndexH);
    }

    public void RedeemCodeClick()
    {
        // With a gamepad, the click opens the keyboard, and submission happens later from keyboard
        // row 1.
        if (MainMenuV2.GamePadConnected)
        {
            OpenOSK();
        }
        else
        {
            TryRedeem();
        }
    }

    /// <summary>
    /// Ignores empty input and requests made while one is pending. It clears the input before
    /// sending, and the result arrives only through the server callbacks.
    /// </summary>
    private void TryRedeem()
    {
        if (checkingCode)
        {
            return;
        }

        String code = redeemCodeInput.text;
        if (code.Equals(String.Empty))
        {
            return;
        }
        checkingCode = true;
        RedeemText.text = Language.Get("MAINMENU_REDEEM_WAIT");
        redeemCodeInput.text = String.Empty;
        if (Debug.isDebugBuild)
        {
            Debug.Log("Trying to redeem code.");
        }
        PromoCodeServer.instance.RedeemPromoCode(code);
    }

    /// <summary>
    /// Wraps the index and places the marker at y = 200 - index * 200. Example with 3 rows: -1
    /// becomes 2 and 3 becomes 0, so rows sit at 200, 0 and -200.
    /// </summary>
    private void RepositionMarker()
    {
        int items = GameManager.Instance.IsPremiumBuild ? 2 : 3;
        _controllerItemIndex = _controllerItemIndex < 0 ? items - 1 : _controllerItemIndex;
        _controllerItemIndex %= items;
        ControllerSelectedItem.transform.localPosition = new Vector3(ControllerSelectedItem.transform.localPosition.x, 200 - (_controllerItemIndex * 200), ControllerSelectedItem.transform.localPosition.z);
    }

    /// <summary>
    /// Drops typed digits and restores the default redeem label before closing the keyboard.
    /// </summary>
    private void CancelRedeemOSK()
    {
        redeemCodeInput.text = String.Empty;
        RedeemText.text = Language.Get("MAINMENU_REDEEMCODE");
        CloseOSK();
    }

    void Update()
    {
        // Input is handled only with a gamepad, on the Extras screen, and while credits are not
        // rolling.
        if (!MainMenuV2.GamePadConnected || MainMenuV2.State != MainMenuState.Extras || Credits.GetState() == CreditsState.Rolling)
        {
            return;
        }

        if (_oskIsOpen)
        {
            // Left and right act only on the digit row and wrap between 0 and 9.
            if (_oskIndexV == 0 && GameManager.Instance.Controls.Left())
            {
                _oskIndexH--;
                if (_oskIndexH < 0)
                {
                    _oskIndexH = 9;
                }
                OskHighlight(_oskIndexH);
            }

            if (_oskIndexV == 0 && GameManager.Instance.Controls.Right())
            {
                _oskIndexH++;
                if (_oskIndexH > 9)
                {
                    _oskIndexH = 0;
                }
                OskHighlight(_oskIndexH);
            }

            // Up and down wrap the keyboard row between 0 and 2 and move its marker using the same
            // 200-unit spacing as the menu.
            if (GameManager.Instance.Controls.Up())
            {
                _oskIndexV--;
                if (_oskIndexV < 0)
                {
                    _oskIndexV = 2;
                }
                ControllerSelectedItemOSK.transform.localPosition = new Vector3(ControllerSelectedItemOSK.transform.localPosition.x, 200 - (_oskIndexV * 200), ControllerSelectedItemOSK.transform.localPosition.z);
            }

            if (GameManager.Instance.Controls.Down())
            {
                _oskIndexV++;
                if (_oskIndexV > 2)
                {
                    _oskIndexV = 0;
                }
                ControllerSelectedItemOSK.transform.localPosition = new Vector3(ControllerSelectedItemOSK.transform.localPosition.x, 200 - (_oskIndexV * 200), ControllerSelectedItemOSK.transform.localPosition.z);
            }

            if (_oskIndexV == 0 && GameManager.Instance.Controls.Action())
            {
                OnScreenKeyboardButtons[_oskIndexH].onClick.Invoke();
            }
            // Submits the typed code and closes the keyboard; the status text keeps the wait
            // message until a callback replaces it.
            if (_oskIndexV == 1 && GameManager.Instance.Controls.Action())
            {
                TryRedeem();
                CloseOSK();
            }
            if (_oskIndexV == 2 && GameManager.Instance.Controls.Action())
            {
                CancelRedeemOSK();
            }
        }
        else
        {
            // Outside premium builds, row 1 is skipped once more levels are owned. Example: Down
            // from 0 gives 1, then skips to 2; Up from 2 gives 1, then skips to 0.
            if (GameManager.Instance.Controls.Down())
            {
                _controllerItemIndex++;
                if (_controllerItemIndex == 1 && !GameManager.Instance.IsPremiumBuild && WoboStoreHandler.IsMoreLevelsPurchased())
                {
                    _controllerItemIndex++;
                }
                RepositionMarker();
            }

            if (GameManager.Instance.Controls.Up())
            {
                _controllerItemIndex--;
                if (_controllerItemIndex == 1 && !GameManager.Instance.IsPremiumBuild && WoboStoreHandler.IsMoreLevelsPurchased())
                {
                    _controllerItemIndex--;
                }
                RepositionMarker();
            }

            // Non-premium rows are 0 redeem, 1 purchase, 2 credits, activated by Left, Right or
            // Action; premium rows are 0 redeem, 1 credits, activated by Action only.
            if (!GameManager.Instance.IsPremiumBuild)
            {
                if (GameManager.Instance.Controls.Left() || GameManager.Instance.Controls.Right() || GameManager.Instance.Controls.Action())
                {
                    if (_controllerItemIndex == 0)
                    {
                        RedeemCodeClick();
                    }
                    if (_controllerItemIndex == 1)
                    {
                        PurchaseLevelsClick();
                    }
                    if (_controllerItemIndex == 2)
                    {
                        RollCreditsClick();
                    }
                }
            }
            else
            {
                if (GameManager.Instance.Controls.Action())
                {
                    if (_controllerItemIndex == 0)
                    {
                        RedeemCodeClick();
                    }
                    if (_controllerItemIndex == 1)
                    {
                        RollCreditsClick();
                    }
                }
            }
        }

        // Cancel, Menu or Back closes the keyboard if it is open, otherwise it acts like the
        // screen's back button.
        if (GameManager.Instance.Controls.Cancel() || GameManager.Instance.Controls.Menu() || GameManager.Instance.Controls.Back())
        {
            if (_oskIsOpen)
            {
                CancelRedeemOSK();
            }
            else
            {
                BackButton.onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// The credits object is activated before Play; while it reports Rolling, Update ignores all
    /// gamepad input.
    /// </summary>
    public void RollCreditsClick()
    {
        Credits.gameObject.SetActive(true);
        Credits.Play();
    }
}
