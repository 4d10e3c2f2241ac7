using UnityEngine;

namespace lormeRel
{
    // JoyStick's events: pressed, dragged (unit direction or zero), released.
    public delegate void stickOnActive();
    public delegate void stickMove(Vector2 dir);
    public delegate void stickOnDisActive();
}
