// Stand-in for the two Swrve SDK classes that the game's copy of the Swrve interfaces names. No
// in-app message is ever received, so they hold nothing.
namespace Swrve
{
    public class SwrveMessage { }

    public class SwrveMessageFormat { }
}
