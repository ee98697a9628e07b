using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//************************************************
//
// IMPORTANT!!! Thread safety in this class:
// StateMachine acts HEAVILY on what is done inside the client-thread callback.
// In order to keep tight control over what's in the client-thread callback and
// what's in the Unity's main thread, this class has been designed around these facts:
// a) StateMachine callbacks can be called from different threads
// b) Signalling a StateMachine state transition doesn't change the current state right away
//    (it stores it to be processed next time the StateMachine.Update() is called).
//
//************************************************
public class LoginManager : AbstractManager
{
    //************************************************
    //
    // Public stuff
    //
    //************************************************
    public enum TLoginState
    {
        /// <summary>
        /// Initial state set by InitFsm; it waits here until SignalStartLoginProcess is called.
        /// </summary>
        Start,
        OfflineLoggedOut,               // Device is offline and nobody is logged in
        OfflineLoggedIn,                // Device is offline and somebody is logged in
        OnlineLoggedOut,                // Device is online and nobody is logged in
        OnlineLoggedIn,                 // Device is online and somebody is logged in

        /// <summary>
        /// The At*Screen states show a UI screen and wait for UI signals, while the Doing* states
        /// have one server or Facebook request outstanding and wait for the signal its callback
        /// raises.
        /// </summary>
        AtNoAccountScreen,
        AtRegistrationScreen,
        AtLoginScreen,
        AtPasswordRecoveryScreen,
        DoingSvrSessionCheck,
        DoingSvrLogin,
        DoingSvrRegistration,
        DoingSvrNewPasswordRequest,
        DoingFacebookInfo,
        DoingFacebookKey,
        DoingSvrLoginFacebook,
        DoingSvrRegistrationFacebook
    };

    public const string m_TextLogin = "LOGIN";

    public TLoginState m_DbgLoginState;
    public bool m_DbgOnline;
    public bool m_DbgLoggedIn;
    /// <summary>
    /// Written by the NetIsAccessible getter as a side effect, by SetOnlineMode and by the base
    /// states' OnEnter, so any read of NetIsAccessible refreshes it.
    /// </summary>
    public bool OnlineMode { get; private set; }
    /// <summary>
    /// True only after OnEnter_OfflineLoggedIn or OnEnter_OnlineLoggedIn ran with m_flagBack at
    /// Start; InitFsm, OnEnter_Start and the logged-out states set it back to false.
    /// </summary>
    public bool LoggedInMode { get; private set; }
    /// <summary>
    /// Checked in Awake before the singleton test, so the GameObject is kept across scene loads
    /// even when this component then removes itself as a duplicate.
    /// </summary>
    public bool m_DontDestroyOnLoad = true;
    /// <summary>
    /// Cleared on entering either offline state when m_flagBack is Start; this class never sets it
    /// to true.
    /// </summary>
    public bool offlineShow;
    /// <summary>
    /// Cleared by DoLogout; this class never sets it to true.
    /// </summary>
    public bool areFacebookFriendsRetrieved;
    /// <summary>
    /// The value holds only until the next read of NetIsAccessible or the next base-state entry
    /// overwrites it.
    /// </summary>
    public void SetOnlineMode(bool aValue)
    {
        OnlineMode = aValue;
    }
    /// <summary>
    /// Read-only view of m_FacebookLoginMode, which only SignalDoFacebookLogin and
    /// SignalDoFacebookRegistration set to true and which the password login, registration-screen
    /// and logout signal methods clear.
    /// </summary>
    public bool FacebookLoginMode
    {
        get
        {
            return m_FacebookLoginMode;
        }
    }

    // Login-related data passed in via UI
    public string LoginUserName { internal get; set; }
    /// <summary>
    /// Any caller may set these, but only code in this assembly can read them; the Doing* states
    /// read them to build requests, and the login and session callbacks overwrite the user name,
    /// email and password from server or stored user data.
    /// </summary>
    public string LoginEmail { internal get; set; }
    public string LoginPassword { internal get; set; }
    /// <summary>
    /// Chooses between an automatic sign-in with stored credentials and showing the login screen in
    /// Start and both offline states; SignalDoLogout clears it.
    /// </summary>
    public bool LoginRemember { internal get; set; }
    /// <summary>
    /// Filled from the server's coins value by the login, registration and session callbacks,
    /// clamped to UInt32.MaxValue.
    /// </summary>
    public uint ServerCoins { internal get; set; }
    public string NewPassword { internal get; set; }
    /// <summary>
    /// One-time key and pad from the getonetimepad reply: the key is sent as it is, while the pad
    /// only enters the validation string built for Facebook login or registration.
    /// </summary>
    public string FacebookKey { internal get; set; }
    public string FacebookPad { internal get; set; }
    /// <summary>
    /// Casts the machine's int state back to TLoginState; if SetState only queues a change, as the
    /// note at the top says, this keeps reporting the old state until that change is applied.
    /// </summary>
    public TLoginState LoginFsmState
    {
        get { return (TLoginState)m_LoginFsm.GetCurrentState(); }
    }
    bool m_FacebookLoginMode = false;
    /// <summary>
    /// SignalDoFacebookLogin sets it true and SignalDoFacebookRegistration false; once the one-time
    /// key arrives, DoingFacebookKey uses it to pick Facebook login or Facebook registration.
    /// </summary>
    bool m_LoggingIn;
    /// <summary>
    /// Set when FacebookManager raises loginSucceededEvent during DoingFacebookInfo; from then on
    /// that state stops consuming its UI retry signals.
    /// </summary>
    bool m_androidSessionValid = false;
    /// <summary>
    /// True during the two seconds TimerAndroid waits after each Facebook login attempt; UI signals
    /// stay pending meanwhile.
    /// </summary>
    bool m_timerFacebookAndroid;
    /// <summary>
    /// While it holds Start, the base states do their full entry work and Back on the login screen
    /// leads to AtNoAccountScreen. Any other value makes those OnEnter methods skip their setup and
    /// makes Back return to that stored state; the other login-screen actions save and reset the
    /// profile and put it back to Start.
    /// </summary>
    public TLoginState m_flagBack = TLoginState.Start;

    /// <summary>
    /// The Signal* methods only raise a flag; nothing moves until a state that registered that
    /// signal in its OnEnter consumes it in a later OnUpdate.
    /// </summary>
    public void SignalStartLoginProcess()
    {
        m_Signals.SetSignal(TSignal.StartLoginProcess);
    }
    public void SignalDoSessionCheck()
    {
        m_Signals.SetSignal(TSignal.DoSessionCheck);
    }
    public void SignalGotoLoginGui()
    {
        m_Signals.SetSignal(TSignal.GotoLoginGui);
    }
    /// <summary>
    /// Clears Facebook mode first, so AtLoginScreen routes the DoLogin signal to DoingSvrLogin
    /// rather than DoingFacebookInfo.
    /// </summary>
    public void SignalDoLogin()
    {
        m_FacebookLoginMode = false;
        m_Signals.SetSignal(TSignal.DoLogin);
    }
    /// <summary>
    /// Raises DoLogout, which only OnlineLoggedIn handles, then at once drops remember-me, empties
    /// the cached challenge list and flags it for refresh, and resets and saves profile data,
    /// whatever state the machine is in.
    /// </summary>
    public void SignalDoLogout()
    {
        m_FacebookLoginMode = false;
        m_Signals.SetSignal(TSignal.DoLogout);
        // Clearing LoginRemember stops Start and the offline states from signing in again
        // automatically with the stored credentials.
        Instance.LoginRemember = false;
        FriendManager.Instance.m_MyChallengeList = new FriendManager.FriendChallenged[0];
        FriendManager.Instance.m_refreshChallenge = true;
        ProfileManager.Instance.ResetData();
        ProfileManager.Instance.SaveDataGlobal();
    }
    /// <summary>
    /// Reuses the DoLogin signal: Facebook mode makes AtLoginScreen route it to DoingFacebookInfo,
    /// and m_LoggingIn true later sends DoingFacebookKey on to DoingSvrLoginFacebook.
    /// </summary>
    public void SignalDoFacebookLogin()
    {
        m_LoggingIn = true;
        m_FacebookLoginMode = true;
        m_Signals.SetSignal(TSignal.DoLogin);
    }
    public void SignalGotoRegistrationGui()
    {
        m_FacebookLoginMode = false;
        m_Signals.SetSignal(TSignal.GotoRegistrationGui);
    }
    /// <summary>
    /// Takes m_FacebookLoginMode as it stands; AtRegistrationScreen routes on it, and
    /// SignalGotoRegistrationGui clears it.
    /// </summary>
    public void SignalDoRegistration()
    {
        m_Signals.SetSignal(TSignal.DoRegistration);
    }
    public void SignalGotoPwdRecovGui()
    {
        m_Signals.SetSignal(TSignal.GotoPwdRecovGui);
    }
    public void SignalDoPwdRecov()
    {
        m_Signals.SetSignal(TSignal.DoPwdRecov);
    }
    public void SignalShowRegistrationReminder()
    {
        m_Signals.SetSignal(TSignal.ShowRegistrationReminder);
    }
    public void SignalPlayUnlogged()
    {
        m_Signals.SetSignal(TSignal.PlayUnlogged);
    }
    /// <summary>
    /// Handled by AtLoginScreen and DoingFacebookInfo; m_flagBack decides where the login screen's
    /// Back leads.
    /// </summary>
    public void SignalBack()
    {
        m_Signals.SetSignal(TSignal.Back);
    }
    /// <summary>
    /// Same DoRegistration signal as the password form, but with Facebook mode on so
    /// AtRegistrationScreen goes to DoingFacebookInfo, and m_LoggingIn false so DoingFacebookKey
    /// then picks DoingSvrRegistrationFacebook.
    /// </summary>
    public void SignalDoFacebookRegistration()
    {
        m_LoggingIn = false;
        m_FacebookLoginMode = true;
        m_Signals.SetSignal(TSignal.DoRegistration);
    }

    /// <summary>
    /// Set in Awake by the first instance and cleared in OnDestroy only by that same instance.
    /// </summary>
    static LoginManager m_Instance = null;
    /// <summary>
    /// One queued failure: Id is the server's error_id or a client-side code from
    /// ServerRequestManager, Info is the popup text, and a Silent error is dropped without a popup.
    /// </summary>
    private class SvrError
    {
        public SvrError() { }
        public uint Id { get; set; }
        public string Info { get; set; }
        public bool Silent { get; set; }
    }
    /// <summary>
    /// Guards m_Errors, which HandleSvrError fills from request callbacks and ShowError drains from
    /// state updates.
    /// </summary>
    object m_ErrorQueueLock = new object();

    /// <summary>
    /// Logs out of Facebook only when the current login went through it, then raises DoLogout
    /// followed by GotoLoginGui. OnlineLoggedIn registers both but tests GotoLoginGui first, so
    /// with both pending the machine goes to AtLoginScreen.
    /// </summary>
    public void DoLogout(bool toMainMenu=false)
    {
        if (m_FacebookLoginMode)
        {
            FacebookAPI.Instance.FacebookLogout();
        }
        SignalDoLogout();
        areFacebookFriendsRetrieved = false;
        SignalGotoLoginGui();
    }

    /// <summary>
    /// Builds an SvrError from a failed reply, enqueues it and returns it so the caller can log or
    /// test the id. A null table gives CLT_ERROR_NO_ERROR_BLOCK_FROM_SVR; a table lacking error_id
    /// or error_info gets CLT_ERROR_NO_ERROR_ID_FROM_SVR or placeholder text for that field alone.
    /// Each call adds exactly one entry, which a later ShowError has to remove.
    /// </summary>
    LoginManager.SvrError HandleSvrError(System.Collections.Hashtable i_Results, bool i_Silent)
    {
        lock (m_ErrorQueueLock)
        {
            SvrError rv = new SvrError();

            rv.Silent = i_Silent;
            if (i_Results != null)
            {
                // Convert.ToUInt32 takes a boxed number or a numeric string; a negative or
                // non-numeric value throws.
                if (i_Results.ContainsKey("error_id") && i_Results["error_id"] != null)
                    rv.Id = Convert.ToUInt32(i_Results["error_id"]);
                else
                    rv.Id = ServerRequestManager.CLT_ERROR_NO_ERROR_ID_FROM_SVR;
                if (i_Results.ContainsKey("error_info") && i_Results["error_info"] != null)
                    rv.Info = i_Results["error_info"].ToString();
                else
                    rv.Info = "(no error info from server)";
            }
            else
            {
                rv.Id = ServerRequestManager.CLT_ERROR_NO_ERROR_BLOCK_FROM_SVR;
                rv.Info = "(no error block from server)";
            }
            m_Errors.Enqueue(rv);
            return rv;
        }
    }

    /// <summary>
    /// Pops the oldest queued error and returns whether there was one. A silent error, or any error
    /// while no UIManager exists, runs i_OnClose at once; otherwise WaitPopupDone is broadcast and
    /// a message popup with an OK button runs i_OnClose when closed. With an empty queue nothing is
    /// shown and i_OnClose is not called, so a state waiting on that callback stays where it is.
    /// </summary>
    bool ShowError(Callback i_OnClose)
    {
        lock (m_ErrorQueueLock)
        {
            bool rv = false;

            if (m_Errors != null && m_Errors.Count > 0)
            {
                rv = true;
                SvrError err = m_Errors.Dequeue();
                if (!UIManager.Exists() || err.Silent)
                {
                    if (i_OnClose != null)
                        i_OnClose();
                }
                else
                {
                    Messenger.Broadcast("WaitPopupDone");
                    PopupManager.ShowPopupMessage(new PopupManager.MessageDisplay()
                    {
                        m_CallbackEnd = i_OnClose,
                        m_Description = err.Info,
                        m_TextBtnConfirm = "OK",
                    });
                }
            }
            return rv;
        }
    }

    /// <summary>
    /// Pending UI and server signals, raised by the Signal* methods and request callbacks and
    /// consumed by state OnUpdate methods; every state exit clears the registrations.
    /// </summary>
    SignalBank<TSignal> m_Signals;
    StateMachine m_LoginFsm;
    /// <summary>
    /// Created in Awake; first in, first out, so errors are shown in the order their failures
    /// arrived.
    /// </summary>
    Queue<SvrError> m_Errors;   // Error queue.

    /// <summary>
    /// Null until the first Awake, and again after that instance is destroyed.
    /// </summary>
    public static LoginManager Instance
    {
        get { return m_Instance; }
    }

    //************************************************
    //
    // Private stuff
    //
    //************************************************
    private enum TSignal
    {
        // u2d signals
        StartLoginProcess,      // Start login process from scrath (something like "power on")
        // s2u signals
        SvrRequestSuccess,
        SvrRequestFailure,
        /// <summary>
        /// SvrSessionValid and SvrSessionInvalid refine a session check and are always raised
        /// before the matching SvrRequestSuccess or SvrRequestFailure, so the update that sees the
        /// outcome already sees the detail.
        /// </summary>
        SvrSessionValid,
        SvrSessionInvalid,
        // u2d signals
        DoSessionCheck,
        GotoLoginGui,
        DoLogin,
        GotoRegistrationGui,
        DoRegistration,
        GotoPwdRecovGui,
        DoPwdRecov,
        ShowRegistrationReminder,
        PlayUnlogged,
        Back,
        DoLogout
    }

    /// <summary>
    /// Registers every TLoginState with an update, an enter and an exit callback, then selects
    /// Start. A new state has to be added to the enum and to all three callback blocks here.
    /// </summary>
    void InitFsm()
    {
        // Prepare FSM and register state callbacks
        m_LoginFsm = new StateMachine();
        m_LoginFsm.Init();

        // Define states
        m_LoginFsm.AddState((int)TLoginState.Start);
        m_LoginFsm.AddState((int)TLoginState.OfflineLoggedOut);
        m_LoginFsm.AddState((int)TLoginState.OfflineLoggedIn);
        m_LoginFsm.AddState((int)TLoginState.OnlineLoggedOut);
        m_LoginFsm.AddState((int)TLoginState.OnlineLoggedIn);
        m_LoginFsm.AddState((int)TLoginState.AtNoAccountScreen);
        m_LoginFsm.AddState((int)TLoginState.AtRegistrationScreen);
        m_LoginFsm.AddState((int)TLoginState.AtLoginScreen);
        m_LoginFsm.AddState((int)TLoginState.AtPasswordRecoveryScreen);
        m_LoginFsm.AddState((int)TLoginState.DoingSvrSessionCheck);
        m_LoginFsm.AddState((int)TLoginState.DoingSvrLogin);
        m_LoginFsm.AddState((int)TLoginState.DoingSvrRegistration);
        m_LoginFsm.AddState((int)TLoginState.DoingSvrNewPasswordRequest);
        m_LoginFsm.AddState((int)TLoginState.DoingFacebookInfo);
        m_LoginFsm.AddState((int)TLoginState.DoingFacebookKey);
        m_LoginFsm.AddState((int)TLoginState.DoingSvrLoginFacebook);
        m_LoginFsm.AddState((int)TLoginState.DoingSvrRegistrationFacebook);
        // Assign callbacks for: update, load state and unload state events
        m_LoginFsm.AddCallback((int)TLoginState.Start, StateMachine.callback_update, new Callback(OnUpdate_Start));
        m_LoginFsm.AddCallback((int)TLoginState.OfflineLoggedOut, StateMachine.callback_update, new Callback(OnUpdate_OfflineLoggedOut));
        m_LoginFsm.AddCallback((int)TLoginState.OfflineLoggedIn, StateMachine.callback_update, new Callback(OnUpdate_OfflineLoggedIn));
        m_LoginFsm.AddCallback((int)TLoginState.OnlineLoggedOut, StateMachine.callback_update, new Callback(OnUpdate_OnlineLoggedOut));
        m_LoginFsm.AddCallback((int)TLoginState.OnlineLoggedIn, StateMachine.callback_update, new Callback(OnUpdate_OnlineLoggedIn));
        m_LoginFsm.AddCallback((int)TLoginState.AtNoAccountScreen, StateMachine.callback_update, new Callback(OnUpdate_AtNoAccountScreen));
        m_LoginFsm.AddCallback((int)TLoginState.AtRegistrationScreen, StateMachine.callback_update, new Callback(OnUpdate_AtRegistrationScreen));
        m_LoginFsm.AddCallback((int)TLoginState.AtLoginScreen, StateMachine.callback_update, new Callback(OnUpdate_AtLoginScreen));
        m_LoginFsm.AddCallback((int)TLoginState.AtPasswordRecoveryScreen, StateMachine.callback_update, new Callback(OnUpdate_AtPasswordRecoveryScreen));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrSessionCheck, StateMachine.callback_update, new Callback(OnUpdate_DoingSvrSessionCheck));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrLogin, StateMachine.callback_update, new Callback(OnUpdate_DoingSvrLogin));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrRegistration, StateMachine.callback_update, new Callback(OnUpdate_DoingSvrRegistration));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrNewPasswordRequest, StateMachine.callback_update, new Callback(OnUpdate_DoingSvrNewPasswordRequest));
        m_LoginFsm.AddCallback((int)TLoginState.DoingFacebookInfo, StateMachine.callback_update, new Callback(OnUpdate_DoingFacebookInfo));
        m_LoginFsm.AddCallback((int)TLoginState.DoingFacebookKey, StateMachine.callback_update, new Callback(OnUpdate_DoingFacebookKey));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrLoginFacebook, StateMachine.callback_update, new Callback(OnUpdate_DoingSvrLoginFacebook));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrRegistrationFacebook, StateMachine.callback_update, new Callback(OnUpdate_DoingSvrRegistrationFacebook));

        m_LoginFsm.AddCallback((int)TLoginState.Start, StateMachine.callback_state_load, new Callback(OnEnter_Start));
        m_LoginFsm.AddCallback((int)TLoginState.OfflineLoggedOut, StateMachine.callback_state_load, new Callback(OnEnter_OfflineLoggedOut));
        m_LoginFsm.AddCallback((int)TLoginState.OfflineLoggedIn, StateMachine.callback_state_load, new Callback(OnEnter_OfflineLoggedIn));
        m_LoginFsm.AddCallback((int)TLoginState.OnlineLoggedOut, StateMachine.callback_state_load, new Callback(OnEnter_OnlineLoggedOut));
        m_LoginFsm.AddCallback((int)TLoginState.OnlineLoggedIn, StateMachine.callback_state_load, new Callback(OnEnter_OnlineLoggedIn));
        m_LoginFsm.AddCallback((int)TLoginState.AtNoAccountScreen, StateMachine.callback_state_load, new Callback(OnEnter_AtNoAccountScreen));
        m_LoginFsm.AddCallback((int)TLoginState.AtRegistrationScreen, StateMachine.callback_state_load, new Callback(OnEnter_AtRegistrationScreen));
        m_LoginFsm.AddCallback((int)TLoginState.AtLoginScreen, StateMachine.callback_state_load, new Callback(OnEnter_AtLoginScreen));
        m_LoginFsm.AddCallback((int)TLoginState.AtPasswordRecoveryScreen, StateMachine.callback_state_load, new Callback(OnEnter_AtPasswordRecoveryScreen));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrSessionCheck, StateMachine.callback_state_load, new Callback(OnEnter_DoingSvrSessionCheck));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrLogin, StateMachine.callback_state_load, new Callback(OnEnter_DoingSvrLogin));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrRegistration, StateMachine.callback_state_load, new Callback(OnEnter_DoingSvrRegistration));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrNewPasswordRequest, StateMachine.callback_state_load, new Callback(OnEnter_DoingSvrNewPasswordRequest));
        m_LoginFsm.AddCallback((int)TLoginState.DoingFacebookInfo, StateMachine.callback_state_load, new Callback(OnEnter_DoingFacebookInfo));
        m_LoginFsm.AddCallback((int)TLoginState.DoingFacebookKey, StateMachine.callback_state_load, new Callback(OnEnter_DoingFacebookKey));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrLoginFacebook, StateMachine.callback_state_load, new Callback(OnEnter_DoingSvrLoginFacebook));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrRegistrationFacebook, StateMachine.callback_state_load, new Callback(OnEnter_DoingSvrRegistrationFacebook));

        m_LoginFsm.AddCallback((int)TLoginState.Start, StateMachine.callback_state_unload, new Callback(OnExit_Start));
        m_LoginFsm.AddCallback((int)TLoginState.OfflineLoggedOut, StateMachine.callback_state_unload, new Callback(OnExit_OfflineLoggedOut));
        m_LoginFsm.AddCallback((int)TLoginState.OfflineLoggedIn, StateMachine.callback_state_unload, new Callback(OnExit_OfflineLoggedIn));
        m_LoginFsm.AddCallback((int)TLoginState.OnlineLoggedOut, StateMachine.callback_state_unload, new Callback(OnExit_OnlineLoggedOut));
        m_LoginFsm.AddCallback((int)TLoginState.OnlineLoggedIn, StateMachine.callback_state_unload, new Callback(OnExit_OnlineLoggedIn));
        m_LoginFsm.AddCallback((int)TLoginState.AtNoAccountScreen, StateMachine.callback_state_unload, new Callback(OnExit_AtNoAccountScreen));
        m_LoginFsm.AddCallback((int)TLoginState.AtRegistrationScreen, StateMachine.callback_state_unload, new Callback(OnExit_AtRegistrationScreen));
        m_LoginFsm.AddCallback((int)TLoginState.AtLoginScreen, StateMachine.callback_state_unload, new Callback(OnExit_AtLoginScreen));
        m_LoginFsm.AddCallback((int)TLoginState.AtPasswordRecoveryScreen, StateMachine.callback_state_unload, new Callback(OnExit_AtPasswordRecoveryScreen));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrSessionCheck, StateMachine.callback_state_unload, new Callback(OnExit_DoingSvrSessionCheck));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrLogin, StateMachine.callback_state_unload, new Callback(OnExit_DoingSvrLogin));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrRegistration, StateMachine.callback_state_unload, new Callback(OnExit_DoingSvrRegistration));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrNewPasswordRequest, StateMachine.callback_state_unload, new Callback(OnExit_DoingSvrNewPasswordRequest));
        m_LoginFsm.AddCallback((int)TLoginState.DoingFacebookInfo, StateMachine.callback_state_unload, new Callback(OnExit_DoingFacebookInfo));
        m_LoginFsm.AddCallback((int)TLoginState.DoingFacebookKey, StateMachine.callback_state_unload, new Callback(OnExit_DoingFacebookKey));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrLoginFacebook, StateMachine.callback_state_unload, new Callback(OnExit_DoingSvrLoginFacebook));
        m_LoginFsm.AddCallback((int)TLoginState.DoingSvrRegistrationFacebook, StateMachine.callback_state_unload, new Callback(OnExit_DoingSvrRegistrationFacebook));

        // Clear out all signals in the signal bank
        m_Signals.UnregisterAllSignals();

        // Set current state as the initial state of the FSM
        m_LoginFsm.SetState((int)TLoginState.Start);

        // Read options
        OnlineMode = NetIsAccessible;
        // OnlineMode is written by the NetIsAccessible getter itself; OnEnter_Start sets both
        // flags to false again until a base state decides.
        LoggedInMode = false;
    }

    //************************************************
    //
    // Login-related state callbacks
    //
    //************************************************
    #region StateMachine_callbacks

    void LogState()
    {
        // Logs the machine's state by enum name; each OnEnter calls it.
        Debug.Log("LoginManager State: " + Enum.GetName(typeof(TLoginState), (TLoginState)(m_LoginFsm.state)));
    }

    #region Start_State
    /// <summary>
    /// Starts offline and logged out until the network test in OnUpdate_Start, and listens only for
    /// StartLoginProcess, so the machine stays here until SignalStartLoginProcess is called.
    /// </summary>
    void OnEnter_Start()
    {
        LogState();
        // Default login state to offline (until network checks happen, later)
        OnlineMode = false;
        LoggedInMode = false;
        m_Signals.RegisterSignal(TSignal.StartLoginProcess);
    }
    /// <summary>
    /// Picks the first real state. Online: no stored user leads to AtNoAccountScreen, a user
    /// without remember-me to AtLoginScreen, a remembered user with a prior session to
    /// DoingSvrSessionCheck, and one without to DoingSvrLogin. Offline: OfflineLoggedIn if a user
    /// is stored, else OfflineLoggedOut. Example: online, user stored, LoginRemember true,
    /// HasPriorSession false gives DoingSvrLogin.
    /// </summary>
    void OnUpdate_Start()
    {
        if (m_Signals.ConsumeSignal(TSignal.StartLoginProcess))
        {
            if (NetIsAccessible)
            {
                if (CurrentUserManager.Instance.UserPresent)
                {
                    if (LoginManager.Instance.LoginRemember)
                    {
                        if (CurrentUserManager.Instance.HasPriorSession)
                        {
                            m_LoginFsm.SetState((int)TLoginState.DoingSvrSessionCheck);
                        }
                        else
                        {
                            // DoingSvrLogin's OnEnter sends LoginUserName and LoginPassword, so
                            // both are filled from the stored user before the transition.
                            this.LoginUserName = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]);
                            this.LoginPassword = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password]);
                            m_LoginFsm.SetState((int)TLoginState.DoingSvrLogin);
                        }
                    }
                    else
                    {
                        m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
                    }
                }
                else
                {
                    m_LoginFsm.SetState((int)TLoginState.AtNoAccountScreen);
                }
            }
            else
            {
                if (CurrentUserManager.Instance.UserPresent)
                {
                    m_LoginFsm.SetState((int)TLoginState.OfflineLoggedIn);
                }
                else
                {
                    m_LoginFsm.SetState((int)TLoginState.OfflineLoggedOut);
                }
            }
        }
    }
    void OnExit_Start()
    {
        // We're done with this session; set up for the next one
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region OfflineLoggedOut_State
    /// <summary>
    /// Keeps StartLoginProcess registered so a later retry can move online. With m_flagBack at
    /// Start it marks the game offline and logged out, loads game data and opens the main menu;
    /// otherwise it only registers the signal.
    /// </summary>
    void OnEnter_OfflineLoggedOut()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.StartLoginProcess);
        if (LoginManager.Instance.m_flagBack == LoginManager.TLoginState.Start)
        {
            OnlineMode = false;
            offlineShow = false;
            LoggedInMode = false;
            MyGameManager.Instance.LoadGameOfficial();
            ApplicationManager.Instance.CurrentScreen = ApplicationConfig.SCREEN.MainMenuScreenRevised;
        }
    }
    void OnUpdate_OfflineLoggedOut()
    {
        // ConsumeSignal runs before the network test, so a GotoLoginGui taken while offline is
        // dropped and the StartLoginProcess branch is tried instead.
        if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui) && NetIsAccessible)
        {
            if (LoginManager.Instance.LoginRemember)
            {
                if (CurrentUserManager.Instance.HasPriorSession)
                {
                    m_LoginFsm.SetState((int)TLoginState.DoingSvrSessionCheck);
                }
                else
                {
                    this.LoginUserName = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]);
                    this.LoginPassword = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password]);
                    m_LoginFsm.SetState((int)TLoginState.DoingSvrLogin);
                }
            }
            else
            {
                m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
            }
        }
        else if (m_Signals.ConsumeSignal(TSignal.StartLoginProcess))
        {
            // Same choices as OnUpdate_Start, except that while offline with no stored user the
            // machine stays in this state.
            if (NetIsAccessible)
            {
                if (CurrentUserManager.Instance.UserPresent)
                {
                    if (LoginManager.Instance.LoginRemember)
                    {
                        if (CurrentUserManager.Instance.HasPriorSession)
                        {
                            m_LoginFsm.SetState((int)TLoginState.DoingSvrSessionCheck);
                        }
                        else
                        {
                            this.LoginUserName = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]);
                            this.LoginPassword = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password]);
                            m_LoginFsm.SetState((int)TLoginState.DoingSvrLogin);
                        }
                    }
                    else
                    {
                        m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
                    }
                }
                else
                {
                    m_LoginFsm.SetState((int)TLoginState.AtNoAccountScreen);
                }
            }
            else
            {
                if (CurrentUserManager.Instance.UserPresent)
                {
                    m_LoginFsm.SetState((int)TLoginState.OfflineLoggedIn);
                }
            }
        }
    }
    void OnExit_OfflineLoggedOut()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region OfflineLoggedIn_State
    /// <summary>
    /// Unlike the logged-out offline state it also registers GotoLoginGui. With m_flagBack at Start
    /// it marks the game offline and logged in, selects and saves the profile named by the stored
    /// username, starts quick play and the server check, and opens the main menu.
    /// </summary>
    void OnEnter_OfflineLoggedIn()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.StartLoginProcess);
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        if (LoginManager.Instance.m_flagBack == LoginManager.TLoginState.Start)
        {
            OnlineMode = false;
            offlineShow = false;
            LoggedInMode = true;

            ProfileManager.Instance.SelectProfile((string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]));
            ProfileManager.Instance.SaveGame();
            MyGameManager.Instance.InitQuickPlay();
            MyGameManager.Instance.InitCheckServer();

            ApplicationManager.Instance.CurrentScreen = ApplicationConfig.SCREEN.MainMenuScreenRevised;
        }
    }
    /// <summary>
    /// Mirrors OnUpdate_OfflineLoggedOut; a StartLoginProcess while still offline drops back to
    /// OfflineLoggedOut only when the stored user has gone.
    /// </summary>
    void OnUpdate_OfflineLoggedIn()
    {
        if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui) && NetIsAccessible)
        {
            if (LoginManager.Instance.LoginRemember)
            {
                if (CurrentUserManager.Instance.HasPriorSession)
                {
                    m_LoginFsm.SetState((int)TLoginState.DoingSvrSessionCheck);
                }
                else
                {
                    this.LoginUserName = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]);
                    this.LoginPassword = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password]);
                    m_LoginFsm.SetState((int)TLoginState.DoingSvrLogin);
                }
            }
            else
            {
                m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
            }
        }
        else if (m_Signals.ConsumeSignal(TSignal.StartLoginProcess))
        {
            if (NetIsAccessible)
            {
                if (CurrentUserManager.Instance.UserPresent)
                {
                    if (LoginManager.Instance.LoginRemember)
                    {
                        if (CurrentUserManager.Instance.HasPriorSession)
                        {
                            m_LoginFsm.SetState((int)TLoginState.DoingSvrSessionCheck);
                        }
                        else
                        {
                            this.LoginUserName = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]);
                            this.LoginPassword = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password]);
                            m_LoginFsm.SetState((int)TLoginState.DoingSvrLogin);
                        }
                    }
                    else
                    {
                        m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
                    }
                }
                else
                {
                    m_LoginFsm.SetState((int)TLoginState.AtNoAccountScreen);
                }
            }
            else
            {
                if (!CurrentUserManager.Instance.UserPresent) m_LoginFsm.SetState((int)TLoginState.OfflineLoggedOut);
            }
        }
    }
    void OnExit_OfflineLoggedIn()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region OnlineLoggedOut_State
    /// <summary>
    /// Playing online without an account; entered from AtNoAccountScreen on PlayUnlogged, from
    /// DoingFacebookInfo on Back, or through m_flagBack.
    /// </summary>
    void OnEnter_OnlineLoggedOut()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.ShowRegistrationReminder);
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        m_Signals.RegisterSignal(TSignal.GotoRegistrationGui);
        m_Signals.RegisterSignal(TSignal.StartLoginProcess);

        if (LoginManager.Instance.m_flagBack == LoginManager.TLoginState.Start)
        {
            OnlineMode = true;
            LoggedInMode = false;
            MyGameManager.Instance.LoadGameOfficial();
            ApplicationManager.Instance.CurrentScreen = ApplicationConfig.SCREEN.MainMenuScreenRevised;
        }
    }
    /// <summary>
    /// Handles at most one signal per update, in the order tested; the reminder popup leaves the
    /// state unchanged. StartLoginProcess while online goes straight to AtLoginScreen, without the
    /// remembered-login path used by Start.
    /// </summary>
    void OnUpdate_OnlineLoggedOut()
    {
        if (m_Signals.ConsumeSignal(TSignal.ShowRegistrationReminder))
        {
            PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ReminderPopup);
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoRegistrationGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtRegistrationScreen);
        }
        else if (m_Signals.ConsumeSignal(TSignal.StartLoginProcess))
        {
            if (NetIsAccessible)
            {
                m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
            }
            else
            {
                if (CurrentUserManager.Instance.UserPresent)
                {
                    m_LoginFsm.SetState((int)TLoginState.OfflineLoggedIn);
                }
                else
                {
                    m_LoginFsm.SetState((int)TLoginState.OfflineLoggedOut);
                }
            }
        }
    }
    void OnExit_OnlineLoggedOut()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region OnlineLoggedIn_State
    /// <summary>
    /// Sends the User Login analytics event on every entry, even when m_flagBack makes it skip the
    /// rest; the event carries the local time as MM/dd/yy HH:mm:ss with a 24-hour clock, the user
    /// id, and whether the login went through Facebook.
    /// </summary>
    void OnEnter_OnlineLoggedIn()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        m_Signals.RegisterSignal(TSignal.StartLoginProcess);
        m_Signals.RegisterSignal(TSignal.DoLogout);


        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));
        eventParams.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString());
        eventParams.Add("P3", m_FacebookLoginMode ? "Facebook" : "Normal");
        FlurryManager.Instance.SendEventWithParam("User Login", eventParams);
        // Full login setup: mark online and logged in, clear cached friend lists and stop their
        // refresh coroutines by name, select and save the profile, reconcile offline coins, sync
        // the user and open the main menu.
        if (LoginManager.Instance.m_flagBack == LoginManager.TLoginState.Start)
        {
            OnlineMode = true;
            LoggedInMode = true;
            FlurryManager.Instance.LogUser();

            FriendManager.Instance.m_refreshPendingFriend = true;
            FriendManager.Instance.m_FriendList.Clear();
            FriendManager.Instance.m_FriendListInvitationsReceived.Clear();
            FriendManager.Instance.m_FriendListPending.Clear();
            FriendManager.Instance.m_FriendListFacebook.Clear();
            FriendManager.Instance.StopCoroutine("TimerRefreshFriends");
            FriendManager.Instance.m_refreshChallenge = true;
            FriendManager.Instance.StopCoroutine("TimerRefreshChallenges");

            ProfileManager.Instance.SelectProfile((string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]));
            ProfileManager.Instance.SaveGame();

            /* Ma ho fatto offline gioco? */
            if (((float)(LeaderboardManager.Instance.CoinsEarnedOffline() + (uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.Coin])) - InventoryManager.Instance.m_CoinsUsed >= 0)
            {

                // Reached when coins earned offline plus the stored balance cover what was spent;
                // the sum becomes a float before m_CoinsUsed is subtracted, so a shortfall is
                // negative instead of wrapping. Example: 50 earned + 100 stored − 120 used = 30,
                // so the offline score is sent; with 200 used the result is −50 and the else
                // branch runs.
                LeaderboardManager.Instance.StartCoroutine("SendScoreOffline");

            }
            else
            {
                // Shows a localized notice, then drops the offline progress and zeroes the offline
                // coin spend before saving, so the saved profile no longer carries them.
                PopupManager.ShowPopupMessage(new PopupManager.MessageDisplay()
                {
                    m_Description = Language.Get("790001")
                });
                LeaderboardManager.Instance.DiscardOfflineChanges();
                InventoryManager.Instance.m_CoinsUsed = 0;
                ProfileManager.Instance.SaveGame();

            }
            // Runs after either branch, so the user sync happens whether or not the offline
            // progress was kept.
            CurrentUserManager.Instance.SyncUserLogin();
            MyGameManager.Instance.InitQuickPlay();
            MyGameManager.Instance.InitCheckServer();
            ApplicationManager.Instance.CurrentScreen = ApplicationConfig.SCREEN.MainMenuScreenRevised;
        }
    }
    /// <summary>
    /// StartLoginProcess while online returns to AtLoginScreen; DoLogout goes to OfflineLoggedOut,
    /// whose OnEnter loads game data and opens the main menu when m_flagBack is Start.
    /// </summary>
    void OnUpdate_OnlineLoggedIn()
    {
        if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
        }
        else if (m_Signals.ConsumeSignal(TSignal.StartLoginProcess))
        {
            if (NetIsAccessible)
            {
                m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
            }
            else
            {
                if (CurrentUserManager.Instance.UserPresent)
                {
                    m_LoginFsm.SetState((int)TLoginState.OfflineLoggedIn);
                }
                else
                {
                    m_LoginFsm.SetState((int)TLoginState.OfflineLoggedOut);
                }
            }
        }
        else if (m_Signals.ConsumeSignal(TSignal.DoLogout))
        {
            m_LoginFsm.SetState((int)TLoginState.OfflineLoggedOut);
        }
    }
    void OnExit_OnlineLoggedIn()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region AtNoAccountScreen_State
    /// <summary>
    /// Shown when the net is up but no user is stored; offers login, registration or play without
    /// an account.
    /// </summary>
    void OnEnter_AtNoAccountScreen()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        m_Signals.RegisterSignal(TSignal.GotoRegistrationGui);
        m_Signals.RegisterSignal(TSignal.PlayUnlogged);
        ApplicationManager.Instance.CurrentScreen = ApplicationConfig.SCREEN.NoAccountScreen;
    }
    void OnUpdate_AtNoAccountScreen()
    {
        if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoRegistrationGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtRegistrationScreen);
        }
        else if (m_Signals.ConsumeSignal(TSignal.PlayUnlogged))
        {
            m_LoginFsm.SetState((int)TLoginState.OnlineLoggedOut);
        }
    }
    void OnExit_AtNoAccountScreen()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region AtRegistrationScreen_State
    void OnEnter_AtRegistrationScreen()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        m_Signals.RegisterSignal(TSignal.DoRegistration);
        ApplicationManager.Instance.CurrentScreen = ApplicationConfig.SCREEN.RegistrationScreen;
    }
    /// <summary>
    /// Facebook registration first needs the Facebook session and profile info, so it goes through
    /// DoingFacebookInfo; password registration goes straight to DoingSvrRegistration.
    /// </summary>
    void OnUpdate_AtRegistrationScreen()
    {
        if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
        }
        else if (m_Signals.ConsumeSignal(TSignal.DoRegistration))
        {
            if (m_FacebookLoginMode)
            {
                m_LoginFsm.SetState((int)TLoginState.DoingFacebookInfo);
            }
            else
            {
                m_LoginFsm.SetState((int)TLoginState.DoingSvrRegistration);
            }
        }
    }
    void OnExit_AtRegistrationScreen()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region AtLoginScreen_State
    /// <summary>
    /// With m_flagBack at Start, saves the current profile and then resets the in-memory data, so
    /// whoever logs in starts from a fresh profile; with any other value the data is kept so Back
    /// can return to it.
    /// </summary>
    void OnEnter_AtLoginScreen()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.DoLogin);
        m_Signals.RegisterSignal(TSignal.GotoRegistrationGui);
        m_Signals.RegisterSignal(TSignal.GotoPwdRecovGui);
        m_Signals.RegisterSignal(TSignal.Back);

        if (LoginManager.Instance.m_flagBack == LoginManager.TLoginState.Start)
        {
            ProfileManager.Instance.SaveGame();
            ProfileManager.Instance.ResetData();
        }

        ApplicationManager.Instance.CurrentScreen = ApplicationConfig.SCREEN.LoginScreen;
    }


    /// <summary>
    /// Each action that moves on to another login step first does the save and reset that OnEnter
    /// skipped when m_flagBack was set, and puts m_flagBack back to Start, so later base-state
    /// entries run their full setup.
    /// </summary>
    void OnUpdate_AtLoginScreen()
    {
        if (m_Signals.ConsumeSignal(TSignal.DoLogin))
        {

            if (LoginManager.Instance.m_flagBack != LoginManager.TLoginState.Start)
            {
                ProfileManager.Instance.SaveGame();
                ProfileManager.Instance.ResetData();
                LoginManager.Instance.m_flagBack = LoginManager.TLoginState.Start;
            }

            if (m_FacebookLoginMode)
            {
                m_LoginFsm.SetState((int)TLoginState.DoingFacebookInfo);
            }
            else
            {
                m_LoginFsm.SetState((int)TLoginState.DoingSvrLogin);
            }
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoRegistrationGui))
        {
            if (LoginManager.Instance.m_flagBack != LoginManager.TLoginState.Start)
            {
                ProfileManager.Instance.SaveGame();
                ProfileManager.Instance.ResetData();
                LoginManager.Instance.m_flagBack = LoginManager.TLoginState.Start;
            }

            m_LoginFsm.SetState((int)TLoginState.AtRegistrationScreen);
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoPwdRecovGui))
        {

            if (LoginManager.Instance.m_flagBack != LoginManager.TLoginState.Start)
            {
                ProfileManager.Instance.SaveGame();
                ProfileManager.Instance.ResetData();
                LoginManager.Instance.m_flagBack = LoginManager.TLoginState.Start;

            }
            m_LoginFsm.SetState((int)TLoginState.AtPasswordRecoveryScreen);
        }
        else if (m_Signals.ConsumeSignal(TSignal.Back))
        {
            // Back returns to the state held in m_flagBack and the previous screen while leaving
            // m_flagBack unchanged, so that state's OnEnter skips its setup; from a fresh start it
            // reloads game data and shows the no-account screen.
            if (LoginManager.Instance.m_flagBack != LoginManager.TLoginState.Start)
            {
                m_LoginFsm.SetState((int)LoginManager.Instance.m_flagBack);
                ApplicationManager.Instance.LoadPreviousScreen();
            }
            else
            {
                MyGameManager.Instance.LoadGame();
                m_LoginFsm.SetState((int)TLoginState.AtNoAccountScreen);
            }
        }
    }
    void OnExit_AtLoginScreen()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region AtPasswordRecoveryScreen_State
    void OnEnter_AtPasswordRecoveryScreen()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        m_Signals.RegisterSignal(TSignal.DoPwdRecov);
        ApplicationManager.Instance.CurrentScreen = ApplicationConfig.SCREEN.PasswordRecoveryScreen;
    }
    /// <summary>
    /// GotoLoginGui leads back to the login screen and DoPwdRecov starts the password request with
    /// LoginEmail and NewPassword.
    /// </summary>
    void OnUpdate_AtPasswordRecoveryScreen()
    {
        if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
        }
        else if (m_Signals.ConsumeSignal(TSignal.DoPwdRecov))
        {
            m_LoginFsm.SetState((int)TLoginState.DoingSvrNewPasswordRequest);
        }
    }
    void OnExit_AtPasswordRecoveryScreen()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region DoingSvrSessionValidation_State
    /// <summary>
    /// Registers the two detail signals along with the outcome ones, then checks the stored session
    /// id with the server.
    /// </summary>
    void OnEnter_DoingSvrSessionCheck()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.SvrRequestSuccess);
        m_Signals.RegisterSignal(TSignal.SvrRequestFailure);
        m_Signals.RegisterSignal(TSignal.SvrSessionValid);
        m_Signals.RegisterSignal(TSignal.SvrSessionInvalid);
        SvrGetSession((string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId]));
    }
    /// <summary>
    /// Success with SvrSessionValid goes online and logged in. Success without it, or failure with
    /// SvrSessionInvalid, means the server rejected the session, so the stored id is cleared and a
    /// fresh login with stored credentials follows. Any other failure falls back to an offline
    /// state chosen by whether a user is stored.
    /// </summary>
    void OnUpdate_DoingSvrSessionCheck()
    {
        if (m_Signals.ConsumeSignal(TSignal.SvrRequestSuccess))
        {
            if (m_Signals.ConsumeSignal(TSignal.SvrSessionValid))
            {
                m_LoginFsm.SetState((int)TLoginState.OnlineLoggedIn);
            }
            else
            {
                this.LoginUserName = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]);
                this.LoginPassword = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password]);
                // Clearing the stored session id keeps the rejected session from being checked
                // again; SvrLoginClbk stores the new one.
                CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId] = string.Empty;
                m_LoginFsm.SetState((int)TLoginState.DoingSvrLogin);
            }
        }
        else if (m_Signals.ConsumeSignal(TSignal.SvrRequestFailure))
        {
            ShowError(null);    // takes the session check's silent error out of the queue
            if (m_Signals.ConsumeSignal(TSignal.SvrSessionInvalid))
            {
                LoginUserName = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username]);
                LoginPassword = (string)(CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password]);
                CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId] = string.Empty;
                m_LoginFsm.SetState((int)TLoginState.DoingSvrLogin);
            }
            else if (CurrentUserManager.Instance.UserPresent)
            {
                m_LoginFsm.SetState((int)TLoginState.OfflineLoggedIn);
            }
            else
            {
                m_LoginFsm.SetState((int)TLoginState.OfflineLoggedOut);
            }
        }
    }

    void OnExit_DoingSvrSessionCheck()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region DoingSvrLogin_State
    /// <summary>
    /// GotoLoginGui is registered because the error popup's close callback raises it to leave this
    /// state.
    /// </summary>
    void OnEnter_DoingSvrLogin()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.SvrRequestSuccess);
        m_Signals.RegisterSignal(TSignal.SvrRequestFailure);
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        SvrLogin(LoginUserName, LoginPassword);
    }
    void OnUpdate_DoingSvrLogin()
    {
        if (m_Signals.ConsumeSignal(TSignal.SvrRequestSuccess))
        {
            m_LoginFsm.SetState((int)TLoginState.OnlineLoggedIn);
        }
        else if (m_Signals.ConsumeSignal(TSignal.SvrRequestFailure))
        {
            // The state stays put on failure; SignalGotoLoginGui, run when the popup closes or at
            // once for a silent error, moves the machine back to AtLoginScreen on a later update.
            ShowError(new Callback(this.SignalGotoLoginGui));
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
        }
    }
    void OnExit_DoingSvrLogin()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region DoingSvrRegistration_State
    /// <summary>
    /// GotoRegistrationGui is registered because a failed request returns through it to the
    /// registration screen.
    /// </summary>
    void OnEnter_DoingSvrRegistration()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.SvrRequestSuccess);
        m_Signals.RegisterSignal(TSignal.SvrRequestFailure);
        m_Signals.RegisterSignal(TSignal.GotoRegistrationGui);
        SvrRegistration(LoginEmail, LoginUserName, LoginPassword);
    }
    void OnUpdate_DoingSvrRegistration()
    {
        if (m_Signals.ConsumeSignal(TSignal.SvrRequestSuccess))
        {
            m_LoginFsm.SetState((int)TLoginState.OnlineLoggedIn);
        }
        else if (m_Signals.ConsumeSignal(TSignal.SvrRequestFailure))
        {
            // As with login, the machine leaves only when the popup's close callback raises
            // GotoRegistrationGui.
            ShowError(new Callback(this.SignalGotoRegistrationGui));
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoRegistrationGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtRegistrationScreen);
        }
    }
    void OnExit_DoingSvrRegistration()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region DoingSvrNewPasswordRequest_State
    void OnEnter_DoingSvrNewPasswordRequest()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.SvrRequestSuccess);
        m_Signals.RegisterSignal(TSignal.SvrRequestFailure);
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        SvrChangePassword(LoginEmail, NewPassword);
    }
    /// <summary>
    /// Success shows a localized confirmation popup; both outcomes wait for GotoLoginGui from a
    /// popup callback before returning to the login screen.
    /// </summary>
    void OnUpdate_DoingSvrNewPasswordRequest()
    {
        if (m_Signals.ConsumeSignal(TSignal.SvrRequestSuccess))
        {
            PopupManager.ShowPopupMessage(new PopupManager.MessageDisplay()
            {
                m_CallbackEnd = new Callback(this.SignalGotoLoginGui),
                m_Description = Language.Get("120001"),
                m_TextBtnConfirm = Language.Get("120002"),
            });
        }
        else if (m_Signals.ConsumeSignal(TSignal.SvrRequestFailure))
        {
            ShowError(new Callback(this.SignalGotoLoginGui));
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
        }
    }
    void OnExit_DoingSvrNewPasswordRequest()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region DoingFacebookInfo_State
    /// <summary>
    /// Registers two groups of signals: the outcome ones LoginFacebookClbk raises, and the
    /// login-screen ones (DoLogin, GotoRegistrationGui, GotoPwdRecovGui, Back) so the user can
    /// retry or leave while the Facebook login is pending. TimerAndroid, started here, holds those
    /// UI signals back for two seconds after each attempt.
    /// </summary>
    void OnEnter_DoingFacebookInfo()
    {
        LogState();
        m_androidSessionValid = false;
        // Subscribed on entry and removed in OnExit, so the handler runs only while this state is
        // current.
        FacebookManager.loginSucceededEvent += HandleFacebookLoginSucceeded;
        m_Signals.RegisterSignal(TSignal.DoLogin);
        m_Signals.RegisterSignal(TSignal.GotoRegistrationGui);
        m_Signals.RegisterSignal(TSignal.GotoPwdRecovGui);
        m_Signals.RegisterSignal(TSignal.Back);
        StartCoroutine("TimerAndroid");

        m_Signals.RegisterSignal(TSignal.SvrRequestSuccess);
        m_Signals.RegisterSignal(TSignal.SvrRequestFailure);
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        // m_FetchAllInfo is set to false before each FacebookLogin call, here and on retry.
        FacebookAPI.Instance.m_FetchAllInfo = false;
        FacebookAPI.Instance.FacebookLogin(new Callback(LoginFacebookClbk));
    }
    /// <summary>
    /// Handles the outcome first; then, in the same update, UI signals are checked only if no
    /// loginSucceededEvent has arrived and the timer has run out. Example: a DoLogin raised one
    /// second after entry stays pending until the flag clears at two seconds, then, with Facebook
    /// mode on, starts a new FacebookLogin and restarts the timer.
    /// </summary>
    void OnUpdate_DoingFacebookInfo()
    {
        if (m_Signals.ConsumeSignal(TSignal.SvrRequestSuccess))
        {
            // The Facebook profile is in place; DoingFacebookKey now fetches the one-time key and
            // pad that sign the server request.
            m_LoginFsm.SetState((int)TLoginState.DoingFacebookKey);
        }
        else if (m_Signals.ConsumeSignal(TSignal.SvrRequestFailure))
        {
            // WaitPopupDone is broadcast here and again inside ShowError when a popup is shown.
            Messenger.Broadcast("WaitPopupDone");
            ShowError(new Callback(this.SignalGotoLoginGui));
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
        }

        if (!m_androidSessionValid)
        {
            if (!m_timerFacebookAndroid)
            {
                if (m_Signals.ConsumeSignal(TSignal.DoLogin))
                {
                    if (m_FacebookLoginMode)
                    {
                        FacebookAPI.Instance.m_FetchAllInfo = false;
                        FacebookAPI.Instance.FacebookLogin(new Callback(LoginFacebookClbk));
                        StartCoroutine("TimerAndroid");
                    }
                    else
                    {
                        // With Facebook mode off, a DoLogin here came from the password form and
                        // goes to DoingSvrLogin.
                        m_LoginFsm.SetState((int)TLoginState.DoingSvrLogin);
                    }
                }
                else if (m_Signals.ConsumeSignal(TSignal.GotoRegistrationGui))
                {
                    m_LoginFsm.SetState((int)TLoginState.AtRegistrationScreen);
                }
                else if (m_Signals.ConsumeSignal(TSignal.GotoPwdRecovGui))
                {
                    m_LoginFsm.SetState((int)TLoginState.AtPasswordRecoveryScreen);
                }
                else if (m_Signals.ConsumeSignal(TSignal.Back))
                {
                    // Back from here reloads game data and goes to OnlineLoggedOut, unlike the
                    // login screen's Back, which goes to AtNoAccountScreen or to m_flagBack.
                    MyGameManager.Instance.LoadGame();
                    m_LoginFsm.SetState((int)TLoginState.OnlineLoggedOut);
                }
            }
        }
    }
    void OnExit_DoingFacebookInfo()
    {
        FacebookManager.loginSucceededEvent -= HandleFacebookLoginSucceeded;
        m_Signals.UnregisterAllSignals();
    }

    void HandleFacebookLoginSucceeded()
    {
        // Once set, OnUpdate_DoingFacebookInfo stops handling the UI signals, leaving only the
        // outcome signals to move the state.
        m_androidSessionValid = true;
    }
    /// <summary>
    /// Holds m_timerFacebookAndroid up for two seconds; WaitForSeconds counts scaled game time, so
    /// a Time.timeScale of zero keeps the flag raised.
    /// </summary>
    IEnumerator TimerAndroid()
    {
        m_timerFacebookAndroid = true;
        yield return new WaitForSeconds(2);
        m_timerFacebookAndroid = false;
    }

    public void FacebookFailCallback()
    {
    }

    #endregion

    #region DoingFacebookKey_State
    /// <summary>
    /// Asks the server for a one-time key and pad; SvrFacebookKeyClbk stores them in FacebookKey
    /// and FacebookPad before raising success, so the next state can build its validation.
    /// </summary>
    void OnEnter_DoingFacebookKey()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.SvrRequestSuccess);
        m_Signals.RegisterSignal(TSignal.SvrRequestFailure);
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        ServerRequestManager.Instance.SendRequest("getonetimepad", null, new Callback<int, object>(this.SvrFacebookKeyClbk), true, true);
    }
    void OnUpdate_DoingFacebookKey()
    {
        if (m_Signals.ConsumeSignal(TSignal.SvrRequestSuccess))
        {
            // m_LoggingIn, set when the Facebook flow started, decides whether the signed request
            // is a login or a registration.
            if (m_LoggingIn)
            {
                m_LoginFsm.SetState((int)TLoginState.DoingSvrLoginFacebook);
            }
            else
            {
                m_LoginFsm.SetState((int)TLoginState.DoingSvrRegistrationFacebook);
            }
        }
        else if (m_Signals.ConsumeSignal(TSignal.SvrRequestFailure))
        {
            // A key failure is queued as silent, so ShowError skips the popup and raises
            // GotoLoginGui at once.
            ShowError(new Callback(this.SignalGotoLoginGui));
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
        }
    }
    void OnExit_DoingFacebookKey()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region DoingSvrLoginFacebook_State
    void OnEnter_DoingSvrLoginFacebook()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.SvrRequestSuccess);
        m_Signals.RegisterSignal(TSignal.SvrRequestFailure);
        m_Signals.RegisterSignal(TSignal.GotoLoginGui);
        // Uses the Facebook id and email plus the key and pad stored by the previous state.
        SvrFacebookLogin();
    }
    /// <summary>
    /// Success goes online and logged in; failure waits for the popup's close callback to raise
    /// GotoLoginGui.
    /// </summary>
    void OnUpdate_DoingSvrLoginFacebook()
    {
        if (m_Signals.ConsumeSignal(TSignal.SvrRequestSuccess))
        {
            m_LoginFsm.SetState((int)TLoginState.OnlineLoggedIn);
        }
        else if (m_Signals.ConsumeSignal(TSignal.SvrRequestFailure))
        {
            ShowError(new Callback(this.SignalGotoLoginGui));
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoLoginGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtLoginScreen);
        }
    }

    void OnExit_DoingSvrLoginFacebook()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #region DoingSvrRegistrationFacebook_State
    void OnEnter_DoingSvrRegistrationFacebook()
    {
        LogState();
        m_Signals.RegisterSignal(TSignal.SvrRequestSuccess);
        m_Signals.RegisterSignal(TSignal.SvrRequestFailure);
        m_Signals.RegisterSignal(TSignal.GotoRegistrationGui);
        // LoginUserName is the name chosen on the registration screen and is part of the signed
        // validation string.
        SvrFacebookRegistration(LoginUserName);
    }
    void OnUpdate_DoingSvrRegistrationFacebook()
    {
        if (m_Signals.ConsumeSignal(TSignal.SvrRequestSuccess))
        {
            m_LoginFsm.SetState((int)TLoginState.OnlineLoggedIn);

        }
        else if (m_Signals.ConsumeSignal(TSignal.SvrRequestFailure))
        {
            // Unlike the Facebook login path, failure here returns to the registration screen so
            // the name can be changed.
            ShowError(new Callback(this.SignalGotoRegistrationGui));
        }
        else if (m_Signals.ConsumeSignal(TSignal.GotoRegistrationGui))
        {
            m_LoginFsm.SetState((int)TLoginState.AtRegistrationScreen);
        }
    }
    void OnExit_DoingSvrRegistrationFacebook()
    {
        m_Signals.UnregisterAllSignals();
    }
    #endregion

    #endregion // StateMachine_callbacks


    /// <summary>
    /// Not a pure read: each access copies ServerRequestManager's answer into OnlineMode, so every
    /// network test in the states also updates OnlineMode.
    /// </summary>
    public bool NetIsAccessible
    {
        get
        {
            OnlineMode = ServerRequestManager.Instance.NetIsAccessible;
            return OnlineMode;
        }
    }

    //************************************************
    //
    // Pipeline methods
    //
    //************************************************
    public void Awake()
    {
        // The signal bank, error queue and machine are built before m_Instance is published, and
        // InitFsm needs the bank to exist. A second LoginManager removes only this component,
        // after its GameObject may already have been marked to survive scene loads.
        if (m_DontDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
        if (m_Instance == null)
        {

            m_Signals = new SignalBank<TSignal>();
            m_Errors = new Queue<SvrError>();
            InitFsm();
            m_Instance = this;
            Debug.Log("Instance Login !!");
        }
        else
        {
            Debug.Log("More than one instance of LoginManager.", this);
            DestroyImmediate(this);
        }
    }

    void Update()
    {
        // Drives the state machine once per frame; each state's OnUpdate runs from here.
        m_LoginFsm.OnUpdate();
    }

    public override void OnDestroy()
    {
        // Drops the machine, queue and bank, and clears the singleton only if it points at this
        // instance, so destroying a duplicate leaves the live one in place.
        m_LoginFsm = null;
        m_Errors = null;
        m_Signals = null;
        if (m_Instance == this)
            m_Instance = null;
        base.OnDestroy();
    }


    //************************************************
    //
    // SERVER summonings
    //
    //************************************************
    #region Server

    void LoginFacebookClbk()
    {
        // Success needs all three: a live Facebook session, a non-empty Facebook id and fetched
        // profile info. Otherwise a silent error with no error block is queued, so ShowError later
        // skips the popup and runs its close callback at once.
        if (FacebookAPI.Instance.IsLoggedIn && !string.IsNullOrEmpty(FacebookAPI.Instance.FacebookId) && FacebookAPI.Instance.DidFetchInfo())
        {
            m_Signals.SetSignal(TSignal.SvrRequestSuccess);
        }
        else
        {
            // The error is queued before the failure signal is raised, so the state that consumes
            // SvrRequestFailure always finds it; every callback below keeps this order.
            HandleSvrError(null, true);
            m_Signals.SetSignal(TSignal.SvrRequestFailure);
            Messenger.Broadcast("WaitPopupDone");
        }
    }
    void SvrLogin(string i_UserName, string i_Password)
    {
        Hashtable hashTable = new Hashtable();
        // The typed name goes under the email key. ostype is tested in order amazon, androidtab,
        // android, so an Amazon build on a tablet reports amazon.
        hashTable["email"] = i_UserName;
        hashTable["password"] = i_Password;
        if (ApplicationManager.Instance.IsAmazonBuild)
        {
            hashTable.Add("ostype", "amazon");
        }
        else if (ApplicationManager.Instance.IsTabletDevice)
        {
            hashTable.Add("ostype", "androidtab");
        }
        else
        {
            hashTable.Add("ostype", "android");
        }
        ServerRequestManager.Instance.SendSecuredRequest("login", hashTable, new Callback<int, object>(this.SvrLoginClbk), true, true);
    }
    /// <summary>
    /// Signs the login with CreateValidation over DeviceId-fbid-pad, using the pad from
    /// getonetimepad, and sends the one-time key beside it. Example: device id D, Facebook id F and
    /// pad P give the string D-F-P.
    /// </summary>
    void SvrFacebookLogin()
    {
        Hashtable hashTable = new Hashtable();
        string fbid = FacebookAPI.Instance.FacebookId;
        LoginEmail = FacebookAPI.Instance.FacebookEmail;
        hashTable.Add("fbid", fbid);
        hashTable.Add("key", this.FacebookKey);

        string validationData = ServerRequestManager.Instance.DeviceId + "-" + fbid + "-" + this.FacebookPad;
        hashTable.Add("validation", FacebookAPI.Instance.CreateValidation(validationData));

        // Emptying LoginPassword makes SvrLoginClbk store an empty password for this user;
        // LoginEmail is emptied too, and SvrLoginClbk refills it when the reply carries an email.
        this.LoginPassword = string.Empty;
        this.LoginEmail = string.Empty;
        if (ApplicationManager.Instance.IsAmazonBuild)
        {
            hashTable.Add("ostype", "amazon");
        }
        else if (ApplicationManager.Instance.IsTabletDevice)
        {
            hashTable.Add("ostype", "androidtab");
        }
        else
        {
            hashTable.Add("ostype", "android");
        }
        ServerRequestManager.Instance.SendSecuredRequest("loginwithfacebook", hashTable, new Callback<int, object>(this.SvrLoginClbk), true, true);
    }
    /// <summary>
    /// Shared by password and Facebook login. results is null when the reply is not a Hashtable,
    /// and the leaderboard and invitation fetches run with the result code whatever it is.
    /// </summary>
    void SvrLoginClbk(int i_ResultCode, object i_Results)
    {
        Hashtable results = i_Results as Hashtable;
        // Read before Clear wipes the user record, so the account switch test below can compare
        // old and new ids.
        string previousUserId = CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString();
        LeaderboardManager.Instance.FetchRewardLeaderboard(i_ResultCode, results);
        FriendManager.Instance.ResetFriendLists();
        FriendManager.Instance.FetchInvitationsReceived(i_ResultCode, results);
        if (i_ResultCode == ServerRequestManager.SUCCESS)
        {
            // An exception here is only logged, and success is still signalled with whatever was
            // stored before it; later fields keep the values Clear left.
            try
            {
                CurrentUserManager.Instance.Clear();
                CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId] = (string)(results["session_id"]);
                CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId] = Convert.ToUInt32(results["user_id"]);
                if (results.ContainsKey("email"))
                {
                    LoginEmail = (string)(results["email"]);
                    CurrentUserManager.Instance[CurrentUserManager.TFieldName.Email] = this.LoginEmail;
                }
                if (results.ContainsKey("username"))
                {
                    LoginUserName = (string)(results["username"]);
                }
                // Clamped: a coin count above UInt32.MaxValue, for example 5,000,000,000, becomes
                // 4,294,967,295; Convert.ToUInt64 throws on a negative value.
                UInt64 serverCoins = Convert.ToUInt64(results["coins"]);
                if (serverCoins > UInt32.MaxValue) ServerCoins = UInt32.MaxValue;
                else ServerCoins = Convert.ToUInt32(serverCoins);

                CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username] = LoginUserName;
                CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password] = LoginPassword;
                ShopManager.Instance.FirstFlurryPurchases = results["purchases"].PEToInt();
                
                AchievementsManager.Instance.LoadAchievements(results);
            }
            catch (Exception ex)
            {
                Debug.Log("SvrLoginClbk(): " + ex);
            }

            // Logging in as a different account than the one stored before drops the Facebook
            // session, while a previous id of 0 counts as no previous user. Example: previous 42,
            // new 57 logs out of Facebook; previous 0 does not.
            if (previousUserId != CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString() && previousUserId != "0")
            {
                FacebookAPI.Instance.FacebookLogout();
            }

            // Raised only after CurrentUserManager is filled, so OnlineLoggedIn's entry reads the
            // new user's data.
            m_Signals.SetSignal(TSignal.SvrRequestSuccess);
        }
        else
        {
            SvrError rv = HandleSvrError(results, false);
            Debug.Log("SvrLoginClbk(): FAILURE! error_id: " + rv.Id.ToString("X8") + "; error_info: " + rv.Info);
            m_Signals.SetSignal(TSignal.SvrRequestFailure);
        }
        // Broadcast on success and on failure alike.
        Messenger.Broadcast("WaitPopupDone");
    }
    void SvrRegistration(string i_Email, string i_UserName, string i_Password)
    {
        Hashtable hashTable = new Hashtable();
        // Unlike login, registration sends email, username and password under separate keys, with
        // the same ostype choice.
        hashTable["email"] = i_Email;
        hashTable["username"] = i_UserName;
        hashTable["password"] = i_Password;
        if (ApplicationManager.Instance.IsAmazonBuild)
        {
            hashTable.Add("ostype", "amazon");
        }
        else if (ApplicationManager.Instance.IsTabletDevice)
        {
            hashTable.Add("ostype", "androidtab");
        }
        else
        {
            hashTable.Add("ostype", "android");
        }
        ServerRequestManager.Instance.SendSecuredRequest("register", hashTable, new Callback<int, object>(this.SvrRegistrationClbk), true, true);
    }
    /// <summary>
    /// The validation here also covers the chosen name: DeviceId-fbid-username-pad. The Facebook
    /// email is sent and kept in LoginEmail, while LoginPassword is emptied, so the stored password
    /// is empty.
    /// </summary>
    void SvrFacebookRegistration(string i_UserName)
    {
        Hashtable hashTable = new Hashtable();
        string fbid = FacebookAPI.Instance.FacebookId;
        LoginEmail = FacebookAPI.Instance.FacebookEmail;
        hashTable.Add("fbid", fbid);
        hashTable.Add("username", i_UserName);
        hashTable.Add("email", this.LoginEmail);
        hashTable.Add("key", this.FacebookKey);

        string validationData = ServerRequestManager.Instance.DeviceId + "-" + fbid + "-" + i_UserName + "-" + this.FacebookPad;
        hashTable.Add("validation", FacebookAPI.Instance.CreateValidation(validationData));

        this.LoginPassword = string.Empty;
        if (ApplicationManager.Instance.IsAmazonBuild)
        {
            hashTable.Add("ostype", "amazon");
        }
        else if (ApplicationManager.Instance.IsTabletDevice)
        {
            hashTable.Add("ostype", "androidtab");
        }
        else
        {
            hashTable.Add("ostype", "android");
        }
        ServerRequestManager.Instance.SendSecuredRequest("registerwithfacebook", hashTable, new Callback<int, object>(this.SvrRegistrationClbk), true, true);
    }
    /// <summary>
    /// Serves both password and Facebook registration; unlike SvrLoginClbk it does not Clear the
    /// user record first and fetches no leaderboard or invitations.
    /// </summary>
    void SvrRegistrationClbk(int i_ResultCode, object i_Results)
    {
        Hashtable results = i_Results as Hashtable;
        if (i_ResultCode == ServerRequestManager.SUCCESS)
        {
            CurrentUserManager.Instance[CurrentUserManager.TFieldName.SessionId] = results["session_id"];
            CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId] = Convert.ToUInt32(results["user_id"]);
            CurrentUserManager.Instance[CurrentUserManager.TFieldName.Username] = LoginUserName;
            CurrentUserManager.Instance[CurrentUserManager.TFieldName.Password] = LoginPassword;
            UInt64 serverCoins = Convert.ToUInt64(results["coins"]);
            if (serverCoins > UInt32.MaxValue) ServerCoins = UInt32.MaxValue;
            else ServerCoins = Convert.ToUInt32(serverCoins);
            // Raised after the user fields and coins are stored, so the next state sees the new
            // account.
            m_Signals.SetSignal(TSignal.SvrRequestSuccess);
            Debug.Log("SvrRegistrationClbk(): SUCESS!");
        }
        else
        {
            SvrError rv = HandleSvrError(results, false);
            m_Signals.SetSignal(TSignal.SvrRequestFailure);
            Debug.Log("SvrRegistrationClbk(): FAILURE! error_id: " + rv.Id.ToString("X8") + "; error_info: " + rv.Info);
        }
        Messenger.Broadcast("WaitPopupDone");
    }
    /// <summary>
    /// Sends the email together with NewPassword, which is set through its public setter before
    /// DoPwdRecov is signalled.
    /// </summary>
    void SvrChangePassword(string i_Email, string i_Password)
    {
        Hashtable hashTable = new Hashtable();
        hashTable["email"] = i_Email;
        hashTable["password"] = i_Password;
        ServerRequestManager.Instance.SendSecuredRequest("resetpassword", hashTable, new Callback<int, object>(this.SvrChangePasswordClbk), true, true);
    }
    void SvrChangePasswordClbk(int i_ResultCode, object i_Results)
    {
        Hashtable results = i_Results as Hashtable;
        if (i_ResultCode == ServerRequestManager.SUCCESS)
        {
            m_Signals.SetSignal(TSignal.SvrRequestSuccess);
            Debug.Log("SvrChangePasswordClbk(): SUCESS!");
        }
        else
        {
            SvrError rv = HandleSvrError(results, false);
            m_Signals.SetSignal(TSignal.SvrRequestFailure);
            Debug.Log("SvrChangePasswordClbk(): FAILURE! error_id: " + rv.Id.ToString("X8") + "; error_info: " + rv.Info);
        }
    }
    void SvrGetSession(string i_SessionId)
    {
        Hashtable hashTable = new Hashtable();
        // The parameter table is empty; the session id is handed to ServerRequestManager before
        // the request is sent.
        ServerRequestManager.Instance.SessionId = i_SessionId;
        ServerRequestManager.Instance.SendSecuredRequest("getsession", hashTable, new Callback<int, object>(this.SvrGetSessionClbk), true, true);
    }
    /// <summary>
    /// A successful reply can still report a stale session: valid must equal 1, and the (double)
    /// unboxing requires the parsed value to be a boxed double. Only a valid session raises
    /// SvrSessionValid and loads username, coins, purchases and the daily-challenge defaults;
    /// SvrRequestSuccess is raised either way.
    /// </summary>
    void SvrGetSessionClbk(int i_ResultCode, object i_Results)
    {
        Hashtable results = i_Results as Hashtable;
        LeaderboardManager.Instance.FetchRewardLeaderboard(i_ResultCode, results);
        FriendManager.Instance.ResetFriendLists();
        FriendManager.Instance.FetchInvitationsReceived(i_ResultCode, results);
        if (i_ResultCode == ServerRequestManager.SUCCESS)
        {
            bool sessionValid = (double)results["valid"] == 1;
            if (sessionValid)
            {
                m_Signals.SetSignal(TSignal.SvrSessionValid);
                LoginUserName = (string)(results["username"]);
                UInt64 serverCoins = Convert.ToUInt64(results["coins"]);
                if (serverCoins > UInt32.MaxValue) ServerCoins = UInt32.MaxValue;
                else ServerCoins = Convert.ToUInt32(serverCoins);

                ShopManager.Instance.FirstFlurryPurchases = results["purchases"].PEToInt();
                // Sets MyGameManager's daily-challenge fields to fixed starting values on each
                // valid session.
                MyGameManager.Instance.m_RemainingAttemptDaily = 3;
                MyGameManager.Instance.m_CostAttempt = 100;
                MyGameManager.Instance.m_IdLevelDailyChallenge = 0;
                MyGameManager.Instance.m_TopTen = false;
                Debug.Log("SvrGetSessionClbk(): Existing session is still valid.");
            }
            m_Signals.SetSignal(TSignal.SvrRequestSuccess);
            Debug.Log("SvrGetSessionClbk(): SUCESS!");
        }
        else
        {
            // Queued as silent, so a session failure never shows a popup; SVR_ERROR_SESSION_WRONG
            // also raises SvrSessionInvalid, so the state logs in again instead of going offline.
            SvrError rv = HandleSvrError(results, true);
            if (rv.Id == ServerRequestManager.SVR_ERROR_SESSION_WRONG)
            {
                m_Signals.SetSignal(TSignal.SvrSessionInvalid);
            }
            m_Signals.SetSignal(TSignal.SvrRequestFailure);
            Debug.Log("SvrGetSessionClbk(): FAILURE! error_id: " + rv.Id.ToString("X8") + "; error_info: " + rv.Info);
        }
    }

    void SvrFacebookKeyClbk(int i_Result, object i_Data)
    {
        // A direct cast, so a reply that is not a Hashtable throws, while null passes and counts
        // as failure; a null reply queues the no-error-block code.
        Hashtable results = (Hashtable)i_Data;
        if (i_Result == ServerRequestManager.SUCCESS && results != null)
        {
            // Both values must be stored before the success signal, since DoingSvrLoginFacebook
            // and DoingSvrRegistrationFacebook read them on entry.
            this.FacebookKey = (string)(results["onetimekey"]);
            this.FacebookPad = (string)(results["onetimepad"]);
            m_Signals.SetSignal(TSignal.SvrRequestSuccess);
        }
        else
        {
            SvrError rv = HandleSvrError(results, true);
            m_Signals.SetSignal(TSignal.SvrRequestFailure);
            Debug.Log("SvrFacebookKeyClbk(): FAILURE! error_id: " + rv.Id.ToString("X8") + "; error_info: " + rv.Info);
        }
    }
    #endregion //Server
}
