/*
 * Tests the exchange of lives between Facebook friends against a fake Facebook host that keeps
 * users and requests. Tests seed requests from Ann, Bob and Cid to the player "100" and sign in by
 * setting FB.Host.UserId before the login step. They then drive the home screen inbox, the inbox
 * dialog or the life request controller directly. Results are read back from the host's request
 * list, the saved energy count and the recorded analytics calls.
 */
using System;
using System.Linq;
using DevToDev;
using Example;
using Facebook.Unity;
using RaceForNuts;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Lives between Facebook friends: the home screen's inbox button and inbox, the cool-downs, the debug login panel.</summary>
    public class LivesTests : EngineTest
    {
        private const string Me = "100", Ann = "201", Bob = "202", Cid = "203";

        private static void Load(string scene)
        {
            Scenes.Register();
            SceneManager.LoadScene(scene);
            Frames(1);
        }

        /// <summary>
        /// The click must hit the object, and the object's name is the failure message; one frame
        /// then lets the click act.
        /// </summary>
        private static void Click(GameObject go)
        {
            Assert.True(PointerInput.Click(go), go.name);
            Frames(1);
        }

        private static LifeRequestItem[] Items()
        {
            return UnityEngine.Object.FindObjectsOfType<LifeRequestItem>();
        }

        private static Button Action(LifeRequestItem item)
        {
            // Single fails unless the row holds exactly one button.
            return item.GetComponentsInChildren<Button>().Single();
        }

        private static int Energy
        {
            get { return DataBase.instance.ResourcesData.Health.Value.Data.Count; }
        }

        /// <summary>
        /// Recipients of the player's requests with the given data, in the host's request order.
        /// </summary>
        private static string[] Sent(string data)
        {
            return FB.Host.Requests.Where(r => r.FromId == Me && r.Data == data).Select(r => r.ToId).ToArray();
        }

        private static string[] Inbox()
        {
            // Requests waiting for the player, each as sender id and data.
            return FB.Host.Requests.Where(r => r.ToId == Me).Select(r => r.FromId + " " + r.Data).ToArray();
        }

        /// <summary>The lives events, which the code sends without parameters.</summary>
        private static string[] Events()
        {
            var lives = Analytics.Recorded.Where(r => r.Name.Contains("Life")).ToArray();
            Assert.All(lives, r => Assert.Equal("CustomEvent", r.Method));
            Assert.All(lives, r => Assert.Empty(r.Parameters));
            return lives.Select(r => r.Name).ToArray();
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so the three friends are added again before
        /// every test.
        /// </summary>
        public LivesTests()
        {
            FB.Host.AddUser(Ann, "Ann");
            FB.Host.AddUser(Bob, "Bob");
            FB.Host.AddUser(Cid, "Cid");
        }

        [Fact]
        public void TheButtonCountsTheWaitingRequestsAndTheInboxAcceptsLivesAndAnswersAsksInOneBatch()
        {
            // Five requests, but the button shows 3: one of Ann's two lives is removed as a
            // duplicate and the gift is not counted, while the gift stays on the host.
            FB.Host.AddRequest(Ann, Me, "SendLife");
            FB.Host.AddRequest(Ann, Me, "SendLife"); // a duplicate: deleted and skipped
            FB.Host.AddRequest(Bob, Me, "AskLife");
            FB.Host.AddRequest(Cid, Me, "AskLife");
            FB.Host.AddRequest(Bob, Me, "Gift"); // neither asks nor sends a life
            // Logging in through the first scene's "Social Connect" button before opening home
            // lets the home screen read the inbox.
            Load(Scenes.First);
            FB.Host.UserId = Me;
            Click(GameObject.Find("Social Connect"));
            Load(HomeScene.Name);
            Assert.Equal("3", GameObject.Find("Inbox Count").GetComponent<TMP_Text>().text);
            Assert.Equal(new[] { Ann + " SendLife", Bob + " AskLife", Cid + " AskLife", Bob + " Gift" }, Inbox());

            Click(GameObject.Find("Inbox"));
            var items = Items();
            // Rows follow request order with each sender's name and message.
            Assert.Equal(new[] { "Ann", "Bob", "Cid" }, items.Select(i => i.nameField.text));
            Assert.Equal(new[] { "sent you a life", "asks you for a life", "asks you for a life" }, items.Select(i => i.messageField.text));
            Assert.Equal(134, items[0].photo.sprite.texture.width);

            // Two answers within a second go out as one request once the second has passed.
            Click(Action(items[1]).gameObject);
            Click(Action(items[2]).gameObject);
            Assert.Empty(Sent("SendLife"));
            Seconds(1.1f);
            Assert.Equal(new[] { Bob, Cid }, Sent("SendLife"));
            // The ids of all requests from the player share the part before '_', so both answers
            // went out as one request.
            Assert.Single(FB.Host.Requests.Where(r => r.FromId == Me).Select(r => r.Id.Split('_')[0]).Distinct());
            Assert.False(Main.LifeRequestController.CanSendLifeTo(Bob));

            // A new player has two energy points: the accepted life makes three, and the last row closes the inbox.
            Assert.Equal(Config.HealthCount - 3, Energy);
            // Accepting Ann's life adds one point, the label shows 3, and as the last row it
            // closes the inbox; the inbox button goes too, and only the gift remains on the host.
            Click(Action(items[0]).gameObject);
            Assert.Equal(Config.HealthCount - 2, Energy);
            Assert.Equal("3", GameObject.Find("Energy").GetComponent<TMP_Text>().text);
            Assert.Null(GameObject.Find("Lives Inbox"));
            Assert.Null(GameObject.Find("Inbox")); // nothing waits any more
            Assert.Equal(new[] { Bob + " Gift" }, Inbox());
            // The batched answer still records one SendLife event per friend.
            Assert.Equal(new[] { "FBRequest_SendLife", "FBRequest_SendLife", "AcceptLife" }, Events());
        }

        [Fact]
        public void SendAllDoesEveryRowAndClosesAndALifeBeyondFullEnergyOnlyShowsTheFullMessage()
        {
            FB.Host.AddRequest(Ann, Me, "SendLife");
            FB.Host.AddRequest(Bob, Me, "SendLife");
            FB.Host.AddRequest(Bob, Me, "AskLife");
            FB.Host.AddRequest(Cid, Me, "AskLife");
            Load(HomeScene.Name);
            // Two points on top of a new player's HealthCount - 3 leave energy one short, so Ann's
            // life fills it and Bob's cannot be taken.
            var health = DataBase.instance.ResourcesData.Health;
            health.Value = health.Value.AddOne().AddOne();

            // Without an account the sign-in fails and the inbox closes.
            Dialogs.Show<LifeRequestsInbox>();
            Frames(1);
            Assert.Null(GameObject.Find("Lives Inbox"));
            FB.Host.UserId = Me;
            Dialogs.Show<LifeRequestsInbox>();
            Frames(1);
            Assert.True(FB.IsLoggedIn);
            Assert.Equal(4, Items().Length);

            // Send All accepts Ann's life, leaves Bob's with the full message, answers both asks
            // and closes the inbox.
            Click(GameObject.Find("Send All"));
            Assert.Equal(Config.HealthCount, Energy);
            Assert.Equal("Your energy is full. Take the life later.", GameObject.Find("Message").GetComponent<TMP_Text>().text);
            Assert.Null(GameObject.Find("Lives Inbox"));
            Assert.Equal(new[] { Bob, Cid }, Sent("SendLife"));
            // Bob's life stays in the inbox to be taken later.
            Assert.Equal(new[] { Bob + " SendLife" }, Inbox());
            // The accept is recorded before the two sends.
            Assert.Equal(new[] { "AcceptLife", "FBRequest_SendLife", "FBRequest_SendLife" }, Events());
        }

        [Fact]
        public void AskingAndSendingLivesStampTheTwelveHourCoolDownsWhichAreSaved()
        {
            Load(Scenes.First);
            FB.Host.UserId = Me;
            // Logs in directly, with no scene button involved.
            FB.LogInWithReadPermissions();
            var lives = Main.LifeRequestController;
            Assert.True(lives.CanSendRequestTo(Ann) && lives.CanSendLifeTo(Ann));

            // Asking stamps the request cool-down for Ann and Bob but leaves sending a life to Ann
            // open.
            lives.RequestLifesFrom(new[] { Ann, Bob });
            Assert.Equal(new[] { Ann, Bob }, Sent("AskLife"));
            Assert.False(lives.CanSendRequestTo(Ann));
            Assert.True(lives.CanSendLifeTo(Ann));

            // Sending to a friend uses up their asks.
            FB.Host.AddRequest(Ann, Me, "AskLife");
            FB.Host.AddRequest(Bob, Me, "AskLife");
            // Ann's ask is removed from the inbox and Bob's stays.
            lives.SendLifesTo(new[] { Ann });
            Frames(1);
            Assert.Equal(new[] { Ann }, Sent("SendLife"));
            Assert.Equal(new[] { Bob + " AskLife" }, Inbox());

            // The stamps survive a reload from storage, so they were saved.
            PersistentStorage.Load();
            Assert.False(Main.LifeRequestController.CanSendLifeTo(Ann));
            Assert.False(Main.LifeRequestController.CanSendRequestTo(Bob));
            Assert.True(Main.LifeRequestController.CanSendLifeTo(Bob));
            Assert.Equal(new[] { "FBRequest_AskLife", "FBRequest_AskLife", "FBRequest_SendLife" }, Events());

            // The wait is over only after twelve hours.
            var now = DateTimeUtils.ToUnixTime(DateTime.UtcNow);
            // Twelve hours are 43200 s: a stamp 60 s short of that still blocks, one 2 s past it
            // allows, and requestTime works the same for canRequest.
            Assert.False(new LifeRequestsController.LifeRequestData { sentTime = now - 12 * 60 * 60 + 60 }.canSend);
            Assert.True(new LifeRequestsController.LifeRequestData { sentTime = now - 12 * 60 * 60 - 2 }.canSend);
            Assert.True(new LifeRequestsController.LifeRequestData { requestTime = now - 12 * 60 * 60 - 2 }.canRequest);
        }

        [Fact]
        public void TheDebugFacebookPanelSignsInAndShowsTheUser()
        {
            SocialNetwork panel = null;
            // The panel is built when the "Debug" scene loads, with its text, button and token
            // set.
            Engine.RegisterScene("Debug", () =>
            {
                panel = new GameObject("Facebook Panel").AddComponent<SocialNetwork>();
                panel.text = new GameObject("Facebook User").AddComponent<TextMeshProUGUI>();
                panel.button = new GameObject("Sign In").AddComponent<Button>();
                panel.button.gameObject.AddComponent<Image>();
                panel.UserAccesToken = "debug-token";
            });
            SceneManager.LoadScene("Debug");
            Frames(1);
            // With no account the sign-in is cancelled and no login dialog opens: the panel stays as it was.
            Click(panel.button.gameObject);
            Assert.Empty(Engine.Exceptions);
            Assert.Null(panel.data);
            // Host profile details that the next sign-in shows.
            FB.Host.UserId = "1001";
            FB.Host.UserName = "Ann Lee";
            FB.Host.Gender = "female";
            FB.Host.Locale = "ru_RU";
            FB.Host.AgeMin = 18;
            FB.Host.AgeMax = 20;

            Click(panel.button.gameObject);
            // The text lists id, name, gender with a capital first letter, locale and the age
            // range with two decimals.
            Assert.Equal("1001\nAnn Lee\nFemale\nru_RU\n(18.00, 20.00)", panel.text.text);
            // The panel's token becomes the host's access token, and no login dialog is left open.
            Assert.Equal("debug-token", FB.Host.AccessToken);
            Assert.Null(GameObject.Find("MockLoginDialog"));
        }
    }
}
