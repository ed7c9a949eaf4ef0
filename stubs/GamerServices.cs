// Stand-in for Microsoft.Xna.Framework.GamerServices (XNA 4 on the Xbox 360): Xbox Live sign-in,
// the marketplace and trial mode, and the Guide's message boxes. MonoGame 3.8.3 has no such
// namespace and no registry serves one. Only the members the game calls are here.
// - Sign-in: ShowSignIn signs a local profile in (gamertag: the login name) and raises SignedIn.
// - Trial: IsTrialMode answers true (unpaid) and ShowMarketplace buys nothing; only a test's own
//   call (internal setter, visible to the test assembly) can switch it to the full version.
// - Message boxes: no Guide UI here; the title and text go to the console and the box completes
//   at once with its default button.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public class GuideAlreadyVisibleException : Exception
    {
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public class SignedInGamerCollection
    {
        private readonly Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                SignedInGamer gamer;
                return gamers.TryGetValue(index, out gamer) ? gamer : null;
            }
            internal set { gamers[index] = value; }
        }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal SignedInGamer(string gamertag)
        {
            Gamertag = gamertag;
            Privileges = new GamerPrivileges();
        }

        public GamerPrivileges Privileges { get; private set; }

        internal static void OnSignedIn(SignedInGamer gamer)
        {
            SignedIn?.Invoke(null, new SignedInEventArgs(gamer));
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public static class Guide
    {
        public static bool IsVisible
        {
            get { return false; }
        }

        public static bool IsTrialMode { get; internal set; } = true;

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            SignedInGamer gamer = new SignedInGamer(Environment.UserName);
            Gamer.SignedInGamers[PlayerIndex.One] = gamer;
            SignedInGamer.OnSignedIn(gamer);
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace: no store here; nothing was bought.");
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + text);
            Task<int?> result = Task.FromResult<int?>(focusButton);
            callback?.Invoke(result);
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }
    }
}
