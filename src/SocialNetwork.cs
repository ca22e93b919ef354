/*
 * Facebook login panel. Awake initializes the SDK and either requests the profile right away when
 * the user is logged in, or wires the button to log in. GetName parses the id, name, age range,
 * locale and gender into PlayerData and prints them to the text field; any error message is shown
 * there and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Facebook.Unity;
using Facebook.Unity.Editor.Dialogs;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class SocialNetwork : MonoBehaviour
{
    public TextMeshProUGUI text;
    public Button         button;

    public PlayerData                  data;
    public string                      UserAccesToken;

    public class PlayerData
    {
        public           ulong                Id;
        public           string               Fullname;
        public           Gender               Gend;
        public           string               Locale;
        public           Vector2              AgeRange;
    }


    private void Awake()
    {
        FB.Init();
        if (FB.IsLoggedIn)
        {
            FB.API("me?fields=id,name,gender,locale,age_range", HttpMethod.GET, GetName);
        }
        else
        {
            button.onClick.AddListener(Authorization);
        }
    }

    private void Authorization()
    {
        try
        {
            // A cancelled or failed login stops here; a successful one requests the same profile
            // fields as Awake.
            FB.LogInWithReadPermissions(Config.FacebookPermissions, result =>{ if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) return; FB.API("me?fields=id,name,gender,locale,age_range", HttpMethod.GET, GetName); });
            // Applies only when the SDK's editor MockLoginDialog is present. Reflection fills its
            // private accessToken with UserAccesToken, invokes its private SendSuccessResult and
            // then disables the dialog, so the mock login completes without input.
            var m = FindObjectOfType<MockLoginDialog>();
            if (m == null) return;
            m.GetType().GetField("accessToken",
                BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m, UserAccesToken);
            m.GetType().GetMethod("SendSuccessResult",
                BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m, null);

            m.enabled = false;
        }
        catch(Exception t)
        {
            text.text = t.Message;
            throw;
        }
    }
    private void GetName(IGraphResult graphResult)
    {
        try
        {
            var                            result     = graphResult.ResultDictionary;
            data = new PlayerData();
            // A non-numeric id throws here, and the error message goes to the text field.
            data.Id            = ulong.Parse(result["id"].ToString());
            data.Fullname      = result["name"].ToString();
            var ageRange = (Dictionary<string, object>) result["age_range"];
            // min is required and max is optional, so {min:21} gives (21, 0).
            data.AgeRange = new Vector2(int.Parse(ageRange["min"].ToString()), ageRange.ContainsKey("max") ? int.Parse(ageRange["max"].ToString()) : 0);
            data.Locale        = result["locale"].ToString();
            // Any gender value starting with m maps to Male; every other value maps to Female.
            data.Gend = result["gender"].ToString().StartsWith("m") ? Gender.Male : Gender.Female;
            text.text = string.Format("{0}\n{1}\n{2}\n{3}\n{4}", data.Id, data.Fullname, data.Gend, data.Locale, data.AgeRange);
        }
        catch (Exception e)
        {
            text.text = e.Message;
            throw;
        }
    }

}
