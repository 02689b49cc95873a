// Stand-in for behaviac.EBTStatus: the status a behaviour tree or a task returns.
namespace behaviac
{
    public enum EBTStatus
    {
        BT_INVALID,
        BT_SUCCESS,
        BT_FAILURE,
        BT_RUNNING,
    }
}
