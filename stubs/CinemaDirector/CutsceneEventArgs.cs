// Stand-in for CinemaDirector.CutsceneEventArgs: arguments of a cutscene event.
using System;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs
    {
    }
}
