// Stand-in for the EasyTouch input plug-in: the gesture type the input observers take.
namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
    }
}
