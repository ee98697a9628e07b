/*
 * Sends gameplay, store and session analytics through FlurryAmobeeBinding from a single scene
 * object that other code reaches through the static Instance. Each event method builds a string
 * dictionary keyed P1, P2 and so on, usually starting with a local timestamp and the current user
 * id. It then hands the dictionary to SendEventWithParam, which forwards it only while
 * LoginManager reports online mode. Session tracking runs on Unity's lifecycle callbacks: a resume
 * restarts the session, resets ApplicationManager.timerACT and calls LogUser. A pause (once
 * LogUser has set ready) or a quit reports the seconds elapsed since timerACT and ends the
 * session.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Amobee.Analytic;
using Kobold;
using ModelShark;

public class FlurryManager : MonoBehaviour
{

    // Generic Fabric  Event
    public const string shop_opened = "SHOP_OPENED" ;
    public const string item_purchased = "ITEM_PURCHASED";
    public const string item_purchased_fail = "ITEM_PURCHASED_FAIL";
    public const string puzzle_popularity = "LEVEL_POPULARITY";
    public const string option_OnOff = "OPTION_ONOFF";
    public const string facebook_share = "FACEBOOK_SHARE" ;
    public const string currency_earned = "CURRENCY_EARNED";
    public const string tag_popularity = "TAG_POPULARITY";
    public const string color_popularity = "COLOR_POPULARITY";

    public const string LevelEditor_opened = "LEVELEDITOR_OPENED" ;
    public const string creation_started = "CREATION_STARTED" ;
    public const string creation_stopped = "CREATION_STOPPED" ;
    public const string creation_Complete = "CREATION_COMPLETE" ;


    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before this object wakes and
    /// after it is destroyed.
    /// </summary>
    private static FlurryManager instance;
    /// <summary>
    /// Becomes true only in LogUser when the user is online and logged in, and nothing shown sets
    /// it back to false; it gates the pause-time report and session end.
    /// </summary>
    private  bool ready;


	public static FlurryManager Instance{
		get{
			return instance;
        }
	}

	/// <summary>
	/// Runs before any Start, so other objects can use Instance from their own Start onward; a
	/// second FlurryManager would overwrite the reference.
	/// </summary>
	private void Awake(){
		instance = this;
    }

    public static string squareFlurryKey_iOS = "YOUR_FLURRY_API_KEY_IOS";
    public static string squareFlurryKey_iOSFREE = "YOUR_FLURRY_API_KEY_IOS_FREE";


    void Start()
    {
        // Start runs after every Awake, so the binding is initialised once the singleton is
        // already reachable.
        FlurryAmobeeBinding.InitAmobeeAndroid();
    }


    /// <summary>
    /// Sends the user id only when both online and logged in, and only then marks the manager
    /// ready. It is called again on every resume, so the id is resent each time the app returns to
    /// the foreground.
    /// </summary>
    public void LogUser()
    {
        if (LoginManager.Instance.OnlineMode && LoginManager.Instance.LoggedInMode)
        {
            ready = true;
            // The stored UserId is unboxed as uint before being turned into text, unlike the event
            // methods below, which call ToString on the stored value directly.
            FlurryAmobeeBinding.sendUserId(((uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId]).ToString());
        }
	}

 	void OnDestroy(){
		instance = null;
	}

    /// <summary>
    /// Time spent is measured from the last resume or reset of timerACT: if timerACT is 10 and
    /// realtimeSinceStartup is 70, 60 seconds are reported.
    /// </summary>
    public void OnApplicationQuit()
    {
        Debug.Log("Application quit");
        FlurryAmobeeBinding.endSession();
        FlurryAmobeeBinding.ACTEventTimeSpent(Time.realtimeSinceStartup - ApplicationManager.Instance.timerACT);
    }

    /// <summary>
    /// Pause and resume each run two blocks, the time report and then the session call, so a pause
    /// reports time before the session ends. A resume resets the timer before starting a new
    /// session. The resume branch does not depend on ready.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (ready && pause)
        {
            if (ApplicationManager.Instance != null)
            {
                FlurryAmobeeBinding.ACTEventTimeSpent(Time.realtimeSinceStartup - ApplicationManager.Instance.timerACT);
            }
        }
        else if (!pause)
        {
            // Resetting here makes the next pause or quit measure only the time since this resume,
            // not time spent in the background.
            ApplicationManager.Instance.timerACT = Time.realtimeSinceStartup;
        }

        if (ready && pause)
        {
          FlurryAmobeeBinding.endSession();
        }
        else if (!pause){
          FlurryAmobeeBinding.startSession();
           // Calling LogUser after startSession attaches the user id to the new session and may
           // set ready for later pauses.
           LogUser();
       }
    }

    public void OnApplicationFocus(bool focus)
    {
        
	}

    /// <summary>
    /// Events are dropped, not queued, while offline.
    /// </summary>
    public void SendEvent(string ev)
    {
        if(LoginManager.Instance.OnlineMode)
            FlurryAmobeeBinding.sendSimpleEvent(ev);
    }

    /// <summary>
    /// Same online gate as SendEvent. Every method below funnels through this one, so it decides
    /// whether any payload leaves the device.
    /// </summary>
    public void SendEventWithParam(string ev, Dictionary<string, string> dico)
    {
        if (LoginManager.Instance.OnlineMode)
            FlurryAmobeeBinding.logEvent(ev, dico);
    }

    /// <summary>
    /// Always logs the transaction-initiated event, then also logs First Item Purchased with the
    /// same dictionary when the stored CoinSpent is 0.
    /// </summary>
    public void FirstPurchaseFlurry(string i_NameItem, string i_Categorisation, string i_Category, string i_CurrencyType, string i_Price )
	{
        Dictionary<string, string> StoreFirstPurchase = new Dictionary<string, string>();


        // Local time formatted as month/day/two-digit year with a 24-hour clock. Dictionary.Add
        // throws on a repeated key, so each P key must stay unique.
        StoreFirstPurchase.Add( "P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss")); // timestart
        StoreFirstPurchase.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString()); // GUID user
        StoreFirstPurchase.Add("P3", i_NameItem); // name
        StoreFirstPurchase.Add("P4", i_Categorisation); // Categorisation puzzle / background
        StoreFirstPurchase.Add("P5", i_Category); // Category of puzzle
        StoreFirstPurchase.Add("P6", i_CurrencyType); // id of item type = currency type
        StoreFirstPurchase.Add("P7", i_Price); // price of item

        Instance.SendEventWithParam("Store Purchase <Transaction Initiated>", StoreFirstPurchase);

        // CoinSpent is read as uint, which cannot be negative, so this test passes only when it is
        // exactly 0.
        if ((uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.CoinSpent] <= 0)
            Instance.SendEventWithParam("First Item Purchased", StoreFirstPurchase);
    }




    /// <summary>
    /// Same payload and event name as FirstPurchaseFlurry, but with no first-purchase follow-up
    /// event.
    /// </summary>
    public void PurchaseFlurryInitiated(string i_NameItem, string i_Categorisation, string i_Category, string i_CurrencyType, string i_Price )
	{
        Dictionary<string, string> StoreFirstPurchase = new Dictionary<string, string>();


        StoreFirstPurchase.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss")); // timestart
        StoreFirstPurchase.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString()); // GUID user
        StoreFirstPurchase.Add("P3", i_NameItem); // name
        StoreFirstPurchase.Add("P4", i_Categorisation); // Categorisation puzzle / background
        StoreFirstPurchase.Add("P5", i_Category); // Category of puzzle
        StoreFirstPurchase.Add("P6", i_CurrencyType); // id of item type = currency type
        StoreFirstPurchase.Add("P7", i_Price); // price of item

        Instance.SendEventWithParam("Store Purchase <Transaction Initiated>", StoreFirstPurchase);
    }




    /// <summary>
    /// Records which button was pressed, with time and user id.
    /// </summary>
    public void NavigationFlurry(string i_NameButton)
    {
        Dictionary<string, string> FNavigation = new Dictionary<string, string>();


        FNavigation.Add( "P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss")); //Timestamp
        FNavigation.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString()); // GUID user
        FNavigation.Add("P3", i_NameButton); //Button Name

        Instance.SendEventWithParam("User Navigation", FNavigation);
    }




    public void CreationStartFlurry()
    {
        Dictionary<string, string> FCreationStart = new Dictionary<string, string>();

        FCreationStart.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));      //timestamp
        FCreationStart.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString()); // GUID user

        Instance.SendEventWithParam("Create Started", FCreationStart);
    }


    /// <summary>
    /// Like CreationStartFlurry, with the current LevelInfo.LevelName added as P3.
    /// </summary>
    public void EditStartFlurry()
    {
        Dictionary<string, string> FCreationStart = new Dictionary<string, string>();

        FCreationStart.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));  //timestart
        FCreationStart.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString()); // GUID user
        FCreationStart.Add("P3", LevelInfo.LevelName); // Level name


        Instance.SendEventWithParam("Edit Started", FCreationStart);
    }


    public void PuzzleSavedFlurry()
    {
        Dictionary<string, string> FPuzzleSaved = new Dictionary<string, string>();

        FPuzzleSaved.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));  //timestart
        FPuzzleSaved.Add("P2",CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString()); // GUID user
        FPuzzleSaved.Add("P3", LevelInfo.LevelName); // Level name


        Instance.SendEventWithParam("Puzzle Saved", FPuzzleSaved);
    }


    /// <summary>
    /// Joins the level's tags and colours into " / " separated lists, but only while
    /// MyGameManager.Instance exists. Otherwise both lists stay empty and P3 and P7 hold only their
    /// label text.
    /// </summary>
    public void PublishFlurryEvent(string i_TypePublish , string i_score)
    {

        string colorUsed = string.Empty;
        string categoryUsed = string.Empty;
        if (MyGameManager.Instance != null)
        {
           foreach (int tag in LevelInfo.Tags)
           {
               // Each int tag is cast to the LevelInfo.Category enum, so its name is sent; an int
               // with no matching member prints as the number.
               categoryUsed += ((LevelInfo.Category)tag).ToString() + " / ";
           }

           foreach (Color color in LevelInfo.Colors)
           {
               colorUsed += color.ToString() + " / ";
           }

           // Removes the trailing " / ". Two tags named A and B give "A / B / ", 9 characters, and
           // removing the last 3 leaves "A / B". An empty list has length 0 and is left as is.
           if (categoryUsed.Length >= 3)
               categoryUsed = categoryUsed.Remove(categoryUsed.Length-3 , 3);
           if (colorUsed.Length >= 3)
               colorUsed = colorUsed.Remove(colorUsed.Length - 3, 3);

        }
        Dictionary<string, string> PublishMy = new Dictionary<string, string>();

        // Unlike the store events, each value has a readable label appended, for example the level
        // name followed by " Puzzle Name".
        PublishMy.Add( "P1",DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));// timestart
        PublishMy.Add("P2",CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString()); // GUID user
        PublishMy.Add("P3", colorUsed + " Colors Used"); // list of colors used
        PublishMy.Add("P4", LevelInfo.QtyColors.ToString() + " Blocks Used"); // Number block used
        PublishMy.Add("P5", LevelInfo.LevelName + " Puzzle Name"); // Level name
        PublishMy.Add("P6", LevelInfo.BackgroundColor.ToString() + " Background Color"); // Background Color used
        PublishMy.Add("P7", categoryUsed + " Category of Puzzle"); //Category of level
        PublishMy.Add("P8", LevelInfo.Difficulty.ToString() + " Puzzle Difficulty"); // Difficulty of Level
        PublishMy.Add("P9",  i_TypePublish + "  Shared / Challenge / Both"); // Shared / Challenge / Both
        PublishMy.Add("P10", i_score + " Benchmark Score"); // Benchmark Score

        Instance.SendEventWithParam("Puzzle Published", PublishMy);
    }

    /// <summary>
    /// All values come from the caller except the timestamp and user id; each gets a label suffix.
    /// </summary>
    public void ChallengeResultFlurryEvent( string i_IdChallenge , string i_Result , string i_PowerUp , string i_Name , string i_Score )
    {
        Dictionary<string, string> PublishMy = new Dictionary<string, string>();

        PublishMy.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));// timestart
        PublishMy.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString() + " GUID Challengee"); // GUID user
        PublishMy.Add("P3", i_IdChallenge + " Challenge Identifier"); // GUID challenge
        PublishMy.Add("P4", i_Result + " Challenge Results"); // Challenge won or loss
        PublishMy.Add("P5", i_PowerUp + " PowerUp used"); // powerup used in Challenge
        PublishMy.Add("P6", i_Name + " Puzzle Name"); // Level name
        PublishMy.Add("P7", i_Score + " Score"); // Score of user

        Instance.SendEventWithParam("Challenge Results", PublishMy);
    }


    public void ChallengeAcceptedFlurryEvent( string i_IdChallenge )
    {
        Dictionary<string, string> PublishMy = new Dictionary<string, string>();

        PublishMy.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));// timestart
        PublishMy.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString() + " GUID Challengee"); // GUID user
        PublishMy.Add("P3", i_IdChallenge + " Challenge Identifier"); // GUID challenge


        Instance.SendEventWithParam("Challenge Accepted", PublishMy);
    }

    public void SharedFlurryEvent(string i_ShareType, string i_Name)
    {
        Dictionary<string, string> PublishMy = new Dictionary<string, string>();

        PublishMy.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));// timestart
        PublishMy.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString() + " GUID Challengee"); // GUID user
        PublishMy.Add("P3", i_ShareType + " Share Type");
        PublishMy.Add("P4", i_Name + " Puzzle Name"); // Level name



        Instance.SendEventWithParam("Level Shared with Community / Friends post create", PublishMy);
    }

    /// <summary>
    /// P1 takes the caller's start time as given, while P3 stamps the completion time at the moment
    /// of this call in the same format as the other events.
    /// </summary>
    public void DailyFlurryEvent(string i_TimeStart , string i_Score , string i_LongestChain , string i_Rank , string i_CoinsEarned , string i_TimePlayed , string i_PuzzleName)
    {
        Dictionary<string, string> PublishMy = new Dictionary<string, string>();

        PublishMy.Add("P1", i_TimeStart + " Time Start"); //start time of game
        PublishMy.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString() + " GUID Challengee"); // GUID user
        PublishMy.Add("P3",  DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " Time Completed"); // When they finished
        PublishMy.Add("P4" , i_Score + " Score"); // User score
        PublishMy.Add("P5", i_LongestChain +" LonguestChain"); // longest chain user did
        PublishMy.Add("P6", i_Rank+ " Rank"); // user rank
        PublishMy.Add("P7", i_CoinsEarned + " Blocks Earned"); // block earned
        PublishMy.Add("P8", i_TimePlayed + " of times Played"); // Number of times user played daily
        PublishMy.Add("P9", i_PuzzleName + "  Puzzle Name"); // Daily level played

        Instance.SendEventWithParam("User Plays Daily Level", PublishMy);
    }


    /// <summary>
    /// Sends whatever the caller supplies as the package price; nothing here checks whether it is
    /// really the first credit purchase.
    /// </summary>
    public void FirstCreditPurchaseFlurryEvent(string i_Price)
    {
        Dictionary<string, string> PublishMy = new Dictionary<string, string>();

        PublishMy.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss"));// timestart
        PublishMy.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString() + " GUID Challengee"); // GUID user
        PublishMy.Add("P3", i_Price + " Credit Package"); // Credit package

        Instance.SendEventWithParam("First Credit Purchase", PublishMy);
    }




    /// <summary>
    /// Same as FirstPurchaseFlurry except that the conditional follow-up event is named First Store
    /// Purchase.
    /// </summary>
    public void FirstStorePurchaseFlurry(string i_NameItem, string i_Categorisation, string i_Category, string i_CurrencyType, string i_Price)
    {
        Dictionary<string, string> StoreFirstPurchase = new Dictionary<string, string>();


        StoreFirstPurchase.Add("P1", DateTime.Now.ToString("MM/dd/yy HH:mm:ss")); // timestart
        StoreFirstPurchase.Add("P2", CurrentUserManager.Instance[CurrentUserManager.TFieldName.UserId].ToString()); // GUID user
        StoreFirstPurchase.Add("P3", i_NameItem); // name
        StoreFirstPurchase.Add("P4", i_Categorisation); // Categorisation puzzle / background
        StoreFirstPurchase.Add("P5", i_Category); // Category of puzzle
        StoreFirstPurchase.Add("P6", i_CurrencyType); // id of item type = currency type
        StoreFirstPurchase.Add("P7", i_Price); // price of item

        Instance.SendEventWithParam("Store Purchase <Transaction Initiated>", StoreFirstPurchase);


        // Sent only while CoinSpent is 0, so whether this counts as a first purchase depends on
        // when the caller updates CoinSpent relative to this call.
        if ((uint)CurrentUserManager.Instance[CurrentUserManager.TFieldName.CoinSpent] <= 0)
            Instance.SendEventWithParam("First Store Purchase", StoreFirstPurchase);

    }


}
