// Stand-in for Xbox LIVE's gamer services (profile sign-in, the marketplace and the Guide's
// dialogs), which MonoGame does not have. No LIVE service is reached: a local profile named after
// the machine's user is signed in, every dialog completes at once, and the game stays in trial
// mode, as an unpaid copy would; only a test's own call can set it otherwise.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The component that an Xbox game registers for the gamer services; here it does nothing.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    /// <summary>
    /// The icons a message box can show.
    /// </summary>
    public enum MessageBoxIcon
    {
        Alert
    }

    /// <summary>
    /// A player's profile.
    /// </summary>
    public class Gamer
    {
        /// <summary>
        /// The profiles signed in, one slot for each pad; a slot is null until a profile signs in.
        /// </summary>
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; internal set; }
    }

    /// <summary>
    /// The signed-in profiles, looked up by the pad they are signed in on.
    /// </summary>
    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] Gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return Gamers[(int)index]; }
            internal set { Gamers[(int)index] = value; }
        }
    }

    /// <summary>
    /// A local profile: it is never signed in to LIVE and has no right to buy content.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive { get { return false; } }

        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    /// <summary>
    /// What a profile is allowed to do.
    /// </summary>
    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    /// <summary>
    /// The system's dialogs. Each one completes as soon as it is begun, so the Guide is never
    /// visible.
    /// </summary>
    public static class Guide
    {
        public static bool IsVisible { get { return false; } }

        /// <summary>
        /// The copy is unpaid: it stays in trial mode unless a test sets it otherwise.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// Signs a local profile, named after the machine's user, in on each pad that has none.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (Gamer.SignedInGamers[index] == null)
                    Gamer.SignedInGamers[index] = new SignedInGamer { Gamertag = Environment.UserName };
            }
        }

        /// <summary>
        /// There is no marketplace to open, so nothing changes.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Writes the message to standard output and completes with the first button.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + text);
            return Task.FromResult<int?>(0);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }

        /// <summary>
        /// Completes with the default text, as if it had been accepted unchanged.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            return Task.FromResult(defaultText);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }

        /// <summary>
        /// Set by a test to have the selector close with no device, as when the player cancels it.
        /// </summary>
        internal static bool StorageDeviceCancelled;

        /// <summary>
        /// Completes with the machine's one storage device, or with none where a test cancels it.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Task.FromResult(StorageDeviceCancelled ? null : new StorageDevice());
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }
}
