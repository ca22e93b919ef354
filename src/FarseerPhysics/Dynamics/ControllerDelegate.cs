/*
 * Callback taking a single Controller and returning nothing.
 */
using FarseerPhysics.Controllers;

namespace FarseerPhysics.Dynamics
{
    public delegate void ControllerDelegate(Controller controller);
}
