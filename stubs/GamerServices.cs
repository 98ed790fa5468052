// Stand-in for XNA's Xbox LIVE gamer services (sign-in and marketplace), which MonoGame does not
// have. Nobody is ever signed in, the game is a trial (unpaid) unless a test's own call sets
// Guide.IsTrialMode, and the marketplace opens and sells nothing.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; set; } = true;

        public static void ShowMarketplace(PlayerIndex player) { }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; }
    }

    public class SignedInGamer
    {
        public bool IsSignedInToLive { get; }
        public GamerPrivileges Privileges { get; }
    }

    public class SignedInGamerCollection
    {
        /// <summary>Null: nobody is signed in on any pad.</summary>
        public SignedInGamer this[PlayerIndex index] => null;
    }

    public static class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }
}
