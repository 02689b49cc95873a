// Stand-in for behaviac.Config: runtime switches.
namespace behaviac
{
    public static class Config
    {
        /// <summary>Whether behaviac writes its log; kept only as a switch here.</summary>
        public static bool IsLogging { get; set; }
    }
}
