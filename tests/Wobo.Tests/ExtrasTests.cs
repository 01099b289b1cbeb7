/*
 * Checks the Extras screen of the main menu: promo-code redemption, store purchases, the on-screen
 * keyboard driven by a gamepad, and the credits roll. The constructor builds a MainMenuScene,
 * clicks its third button, runs 0.2 s and keeps the Extras screen it reached. In this setup no
 * code or purchase unlocks anything, so the tests check that the purchase flags stay false and the
 * UI reports it.
 */
using Assets.Scripts.GUI;
using Example;
using InControl;
using UnityEngine;
using Xunit;

namespace WoboTests
{
    public class ExtrasTests : Scene
    {
        private readonly MainMenuScene scene;
        private readonly MainMenuV2Extras extras;

        public ExtrasTests()
        {
            scene = new MainMenuScene();
            // Buttons[2] opens Extras. The 0.2 s run lets the menu finish switching before the
            // screen is read.
            scene.Menu.Buttons[2].onClick.Invoke();
            Host.Run(.2f);
            extras = scene.Extras;
        }

        [Fact]
        public void APromoCodeIsRefusedAndUnlocksNothing()
        {
            Assert.Equal("== EXTRAS ==", extras.HeaderText.text);
            // Redeeming shows "Checking the code..." and clears the input at once. After 0.1 s the
            // failure message appears, and no purchase or graphics unlock has been granted.
            extras.redeemCodeInput.text = "1234";
            extras.RedeemCodeClick();
            Assert.Equal("Checking the code...", extras.RedeemText.text);
            Assert.Equal(string.Empty, extras.redeemCodeInput.text);

            Host.Run(.1f);
            Assert.Equal("The code could not be redeemed: The promo-code service is not available.", extras.RedeemText.text);
            Assert.False(WoboStoreHandler.IsMoreLevelsPurchased() || WoboStoreHandler.IsRemoveAdsPurchased());
            Assert.False(GameState.UnlockGfxOptions);
        }

        [Fact]
        public void AnEmptyCodeSendsNothing()
        {
            // With an empty input, nothing is checked: after 0.1 s the label still reads "Redeem
            // code".
            extras.RedeemCodeClick();
            Host.Run(.1f);
            Assert.Equal("Redeem code", extras.RedeemText.text);
        }

        [Fact]
        public void APurchaseLeavesTheItemUnbought()
        {
            Assert.True(Soomla.Store.SoomlaStore.Initialized);
            extras.PurchaseLevelsClick();
            extras.RemoveAdsClick();
            Host.Run(.1f);
            Assert.False(WoboStoreHandler.IsMoreLevelsPurchased() || WoboStoreHandler.IsRemoveAdsPurchased());
            Assert.True(extras.UnlockButton.interactable);
        }

        [Fact]
        public void TheOnScreenKeyboardTypesTheDigitsPressed()
        {
            var pad = new InputDevice();
            InputManager.AttachDevice(pad);
            // Action1 opens the keyboard. From its starting key, three steps right and a select
            // type "3", and one step left and a select type "2".
            Press(pad.Action1);
            Assert.True(extras.OnScreenKeyboard.activeSelf);

            Press(pad.DPadRight);
            Press(pad.DPadRight);
            Press(pad.DPadRight);
            Press(pad.Action1);
            Press(pad.DPadLeft);
            Press(pad.Action1);
            Assert.Equal("32", extras.redeemCodeInput.text);

            // The first Action2 closes the keyboard and clears the input. The second goes back to
            // the main screen after 0.2 s.
            Press(pad.Action2);
            Assert.False(extras.OnScreenKeyboard.activeSelf);
            Assert.Equal(string.Empty, extras.redeemCodeInput.text);
            Press(pad.Action2);
            Host.Run(.2f);
            Assert.Equal(MainMenuState.MainScreen, MainMenuV2.State);
        }

        [Fact]
        public void CreditsRollUpThenHideAndMeanwhileTheGamepadWaits()
        {
            var pad = new InputDevice();
            InputManager.AttachDevice(pad);
            extras.RollCreditsClick();
            var start = extras.Credits.transform.localPosition.y;
            // While the credits roll, Action2 does not leave Extras.
            Press(pad.Action2);
            Host.Run(.5f);
            Assert.Equal(MainMenuState.Extras, MainMenuV2.State);
            Assert.Equal(CreditsState.Rolling, extras.Credits.GetState());
            Assert.True(extras.Credits.transform.localPosition.y > start);

            // Distance / Speed is the time the credits take to travel their whole distance. Added
            // to the 0.5 s already run, this is enough for them to stop and hide.
            Host.Run(extras.Credits.Distance / extras.Credits.Speed);
            Assert.Equal(CreditsState.Stopped, extras.Credits.GetState());
            Assert.False(extras.Credits.gameObject.activeSelf);
        }
    }
}
