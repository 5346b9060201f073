// Stand-in for UnityEngine's script attributes (Unity engine): serialization, inspector and component markers read by reflection.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    // Components that AddComponent adds with the marked component when its object lacks them.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type _requiredComponent) { m_Type0 = _requiredComponent; }
        public RequireComponent(Type _requiredComponent, Type _requiredComponent2) { m_Type0 = _requiredComponent; m_Type1 = _requiredComponent2; }
        public RequireComponent(Type _requiredComponent, Type _requiredComponent2, Type _requiredComponent3) { m_Type0 = _requiredComponent; m_Type1 = _requiredComponent2; m_Type2 = _requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AddComponentMenu : Attribute
    {
        public string componentMenu { get; private set; }

        /// <summary>
        /// Unity also takes a menu order through a second constructor and componentOrder, which
        /// this stub leaves out.
        /// </summary>
        public AddComponentMenu(string _menuName) { componentMenu = _menuName; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public string menuItem { get; private set; }

        public ContextMenu(string _itemName) { menuItem = _itemName; }
    }

    // Base of the attributes that change how the inspector draws a field.
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class MultilineAttribute : PropertyAttribute
    {
        public readonly int lines;

        public MultilineAttribute() { lines = 3; }
        public MultilineAttribute(int _lines) { lines = _lines; }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float _min, float _max) { min = _min; max = _max; }
    }
}
