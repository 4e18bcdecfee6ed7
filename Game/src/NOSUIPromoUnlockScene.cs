/*
 * Lets the player type an unlock code, posts it with a device identifier to a remote check
 * service, and records a successful unlock in the saved profile. OnGUI draws the text field, the
 * button and the status label each frame, and pressing the button calls DoPromoUnlock. When the
 * reply arrives, HandlePromoUnlockCallback passes it through HandleResponseObject, which parses
 * the JSON status and sets the label text. On a zero code it calls SetPromoUnlocked, which saves
 * the profile and loads the main UI scene. Start must run first because it creates the WebRequest
 * component that DoPromoUnlock posts through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Impossible.Engine;
using Impossible.Debug;
using Impossible.UI;
using Impossible.Game.Racing;
using Impossible.Audio;
using Impossible.Engine.Json;
using Impossible.Game;
using Impossible.Net;
using UnityEngine;

public class NOSUIPromoUnlockScene : NOSUIScene
{
    #region Protected Variables
    /// <summary>
    /// Bound to the text field in OnGUI; SetPromoUnlocked stores it in the profile as the unlock
    /// code.
    /// </summary>
    public string promoCode = string.Empty;
    /// <summary>
    /// Text shown under the field; Start, HandleResponseObject and SetPromoUnlocked set it.
    /// </summary>
    public string promoUnlockResponseMessage = string.Empty;
    public MITETORState currentState;
    /// <summary>
    /// Created in Start; DoPromoUnlock uses it without checking, so Start has to run before any
    /// unlock attempt.
    /// </summary>
    private WebRequest request;

    public GUISkin guiSkin;
    public GUIStyle guiStyle;
    #endregion Protected Variables

    #region Monobehaviours
    public override System.Collections.IEnumerator Start()
    {
        request = gameObject.AddComponent<WebRequest>();
        promoUnlockResponseMessage = "Enter an unlock code to play!";
        // The on-screen keyboard may rotate only to landscape-left.
        iPhoneKeyboard.autorotateToLandscapeLeft = true;
        iPhoneKeyboard.autorotateToLandscapeRight = false;
        iPhoneKeyboard.autorotateToPortrait = false;
        iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
        return base.Start(); ;
    }
    public bool CheckIfPromoUnlocked()
    {
        return state.profile.promoUnlocked;
    }

    private void HandlePromoUnlockCallback(WebRequest.ResponseObject response)
    {
        response = HandleResponseObject(response);
        if (response.validResponse)
        {
            Impossible.Debug.Logs.Info("SUCCESSFUL UNLOCK");
            SetPromoUnlocked();
        }
        else
        {
            Impossible.Debug.Logs.Info("NON-SUCCESSFUL UNLOCK");
        }
    }

    /// <summary>
    /// Turns the raw reply into a ResponseObject. The body's code becomes error, and its message
    /// becomes both message and the on-screen text. Only the string code "0" marks the response
    /// valid and stores the body as data. Example: {"code":"0","message":"ok"} gives error 0 and
    /// validResponse true, while code "3" gives error 3 and validResponse false. If the text parses
    /// but is not a JSON object, the response is returned unchanged.
    /// </summary>
    public WebRequest.ResponseObject HandleResponseObject(WebRequest.ResponseObject responseObject)
    {
        if (responseObject.www.text != null)
        {
            JsonData statusData = JsonMapper.ToObject(responseObject.www.text);
            if (statusData.IsObject)
            {
                string codeValue = (string)statusData["code"];
                string messageValue = (string)statusData["message"];
                responseObject.error = Convert.ToInt32(codeValue);
                responseObject.message = messageValue;
                promoUnlockResponseMessage = messageValue;
                Impossible.Debug.Logs.Info("STATUS/CODE:" + codeValue);
                Impossible.Debug.Logs.Info("STATUS/CODE MESSAGE:" + messageValue);
                if (codeValue == "0")
                {
                    Impossible.Debug.Logs.Info("STATUS/DATA NODE:" + statusData);
                    responseObject.data = responseObject.www.text;
                    responseObject.dataValue = statusData;
                    responseObject.validResponse = true;
                }
                else
                {
                    Impossible.Debug.Logs.Error("ERROR - Good response but problem with data, see message.");
                    responseObject.validResponse = false;
                    promoUnlockResponseMessage = messageValue;
                }
            }

        }
        else
        {
            Impossible.Debug.Logs.Error("ERROR - NO DATA");
            responseObject.validResponse = false;
            promoUnlockResponseMessage = "Error receiving unlock response, please try another code or try again later.";
        }
        return responseObject;
    }

    /// <summary>
    /// Marks the profile unlocked, stores the entered code and saves, then loads the main UI scene.
    /// </summary>
    public void SetPromoUnlocked()
    {
        promoUnlockResponseMessage = "Successfully unlocked the game!";
        state.profile.promoUnlocked = true;
        state.profile.promoUnlockCode = promoCode;
        state.SaveProfile();
        Application.LoadLevelAsync("UI");

    }
    public bool GetPromoUnlocked()
    {
        return state.profile.promoUnlocked;
    }


    public void DoPromoUnlock(string promoCode)
    {
        Dictionary<string, string> formFields = new Dictionary<string, string>();
        formFields.Add("channel_id", BBGameConfig.CHANNEL_ID);
        // On platforms other than phone players, a new random GUID is sent, so each attempt
        // reports a different device.
        string deviceIDStr = System.Guid.NewGuid().ToString();
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            deviceIDStr = iPhoneSettings.uniqueIdentifier;
        }
        formFields.Add("device_id", deviceIDStr);
        formFields.Add("code", promoCode);
        // Location is sent as zero for both coordinates.
        formFields.Add("lat", "0");
        formFields.Add("lon", "0");

        // The reply comes back later through HandlePromoUnlockCallback, not from this call.
        request.Request(WebRequest.RequestType.POST, "http://www.rewards.example/syndication/checkcode.ashx", formFields, HandlePromoUnlockCallback);

    }
    #endregion Public Methods

    #region OnGUI Methods
    /// <summary>
    /// Draws in the scaler's virtual coordinates. The GUI matrix is swapped for the scaler's and
    /// restored at the end, so other GUI code is not scaled.
    /// </summary>
    void OnGUI()
    {
        MITETORScreenScaler screenScaler = Objects.FindRequiredObject<MITETORScreenScaler>();
        Matrix4x4 savedGuiMatrix = GUI.matrix;
        GUI.matrix = screenScaler.GUIMatrix;
        GUI.skin = guiSkin;

        int textX = 250;
        int textY = 60;
        int buttonX = 140;
        int buttonY = 60;
        int labelX = 400;
        int labelY = 60;
        // x and y to place later controls in group
        int x = 0;
        int y = 0;

        // The group sits at (100,100) with size 400x210, and inner rects are relative to it. The
        // field is at (0,0) and 250x60, the button at x = 250+10 = 260, and the label at y = 60+10
        // = 70.
        Rect groupRect = new Rect(100, 100, 400, 210);
        GUI.BeginGroup(groupRect);

        // TextField returns the edited text each frame, so assigning it back keeps what the player
        // typed.
        promoCode = GUI.TextField(new Rect(0, 0, textX, textY), promoCode);

        x = textX + 10;
        Rect buttonRect = new Rect(x, 0, buttonX, buttonY);
        if (GUI.Button(buttonRect, "Unlock", guiSkin.GetStyle("ButtonBig")))
        {
            DoPromoUnlock(promoCode);
        }
        y = textY + 10;
        Rect labelRect = new Rect(0, y, labelX, labelY);
        GUI.Label(labelRect, promoUnlockResponseMessage, guiSkin.GetStyle("Label"));


        GUI.EndGroup();

        GUI.matrix = savedGuiMatrix;

    }

    #endregion OnGUI Methods

#region Constructors
    public NOSUIPromoUnlockScene() : base() { }
    #endregion Constructors
}
