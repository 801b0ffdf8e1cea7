/*
 * Empty class that implements IStateHandler with no members of its own.
 */
using Common.ImageProcessing.Base;

namespace ImageProcessing
{
    public class StateHandler : IStateHandler
    {
    }
}
