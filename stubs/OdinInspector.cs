// Stand-in for Odin Inspector (Sirenix.OdinInspector): the attribute that shows a method as a button
// in the inspector; the player's `call` command stands for that button.
using System;

namespace Sirenix.OdinInspector
{
    public class ButtonAttribute : Attribute
    {
    }
}
