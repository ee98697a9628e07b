/*
 * Declares the named constants nested in ApplicationConfig for layers, messages, popups, scenes,
 * screens and transitions. It holds no logic. Each enum member gets an implicit int value, counted
 * from zero in declaration order.
 */
using UnityEngine;

public class ApplicationConfig {
    public enum LAYER {
        Popup,
    }

    /// <summary>
    /// MESSAGE members run from 0 for UnlockScreen to 6 for EditButtonFriend.
    /// </summary>
    public enum MESSAGE {
        UnlockScreen,
        ChangeScreen,
        StartTransitionIn,
        StartTransitionOut,
        EditButtonLevelGallery,
        EditButtonChallenge,
        EditButtonFriend,
    }

    /// <summary>
    /// Inserting or reordering POPUP members shifts every later number. For example, adding a name
    /// before ShopPopup moves it from 7 to 8, so an int that was saved or cast earlier would then
    /// name a different popup.
    /// </summary>
    public enum POPUP {
        OptionsPopup,
        PausePopup,
        ConfirmPopup,
        QuitPopup,
        CheatPopup,
        ProgressPopup,
        ThreeButtonsPopup,
        ShopPopup,
        LoadingPopup,
        ShopFailPopup,
        ShopCancelPopup,
        ShopSuccessPopup,
        MessagePopup,
        RewardPopup,
        RegistrationPopup,
        CoinsPopup,
        ReminderPopup,
        TutorialPopup,
        TutorialPopupAnimated,
        TutorialFirstTime,
        VictoryDailyPopup,
        VictoryDiscoveryPopup,
        VictoryFriendFailPopup,
        VictoryFriendPopup,
        VictoryOfficialPopup,
        VictoryOfficialFailPopup,
        VictoryOwnPopup,
        VictoryDiscoveryFailPopup,
        VictoryOwnFailPopup,
        WaitPopup,
        HelpEditorPopup,
        VotePopup,
        ComboPopup,
        VictoryDailyFailPopup,
        EditorBuyPopup,
        FriendAnswerPopup,
        PowerUpsPopup,
        CoinsShopPopup,
        VictoryLevelEditorPopup,
        RefreshPopup,
    }

    /// <summary>
    /// SCENE and SCREEN are separate types, so members that share a name are unrelated: HelpScreen
    /// is 13 here but 5 in SCREEN.
    /// </summary>
    public enum SCENE {
        ApplicationLauncher,
        LoadingScreen,
        UIScreen,
        LevelProto,
        TutorialScreen_WIP,
        Game,
        EditorScreen,
        FriendScreen,
        ShopScreen,
        LoginScreen,
        PlayCenterScreen,
        LeaderboardScreen,
        CreditScreen,
        HelpScreen,
        LoadingStart,
        UIScreenRevised,
        ShopScreenRevised,
        CreationScreen,
        PlayCenterScreenRevised,
    }

    public enum SCREEN {
        /// <summary>
        /// MainMenuScreen (3) and MainMenuScreenRevised (40) are distinct members with distinct
        /// values.
        /// </summary>
        SplashScreenGaldavo,
        SplashScreenClient,
        OptionScreen,
        MainMenuScreen,
        LevelScreen,
        HelpScreen,
        CreditScreen,
        LoadingScreen,
        ShopScreen,
        LevelLeaderboardScreen,
        LoginScreen,
        NoAccountScreen,
        RegistrationScreen,
        PasswordRecoveryScreen,
        LevelPackSelectionScreen,
        LevelSelectionScreen,
        PlayCenterScreen,
        DiscoveryScreen,
        GalleryScreen,
        ChallengeScreen,
        MyChallengeScreenRevised,
        PlayerStatScreen,
        ShopCenterScreen,
        CoinShopScreen,
        PremiumShopScreen,
        FriendListScreen,
        FriendAddScreen,
        HelpContentScreen,
        CreationCenterScreen,
        CreationLeaderboardScreen,
        ColorBloxxScreenRevised,
        LevelEditorScreen,
        BackgroundColorScreen,
        TaggingScreen,
        PublishOptionScreen,
        OptionsEditorScreen,
        DifficultyScreen,
        HelpScrollScreen,
        StartLoadingScreen,
        CPUSpeedScreen,
        MainMenuScreenRevised,
        PremiumShopScreenRevised,
        CreationGalleryScreen,
        GalleryScreenRevised,
		/// <summary>
		/// OfficialLevelsScreen is the last of the 45 SCREEN members, with value 44. New members
		/// appended after it leave existing values unchanged.
		/// </summary>
		OfficialLevelsScreen,
    }

    /// <summary>
    /// TRANSITION, like LAYER, has a single member whose value is 0.
    /// </summary>
    public enum TRANSITION {
        Fade,
    }
}
