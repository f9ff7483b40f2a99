// Stand-in for the attributes UnityEngine.ExecuteInEditModeAttribute and
// UnityEngine.AddComponentMenuAttribute (editor hints; no editor here).
namespace UnityEngine
{
    public sealed class ExecuteInEditModeAttribute : System.Attribute
    {
    }

    public sealed class AddComponentMenuAttribute : System.Attribute
    {
        public AddComponentMenuAttribute(string p_menuName)
        {
        }
    }
}
