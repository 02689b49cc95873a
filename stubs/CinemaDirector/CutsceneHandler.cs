// Stand-in for CinemaDirector.CutsceneHandler: the cutscene event signature.
namespace CinemaDirector
{
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);
}
