/// <summary>
/// Decides, for one edited object, whether the editor shows a tagged member and which values of an
/// enum member it offers. The base restricts nothing; filters override what they restrict.
/// </summary>
public class AttributeFilter
{
    //////////
    public virtual bool Display(object obj)
    {
        return true;
    }

    //////////
    /// <summary>
    /// An enum value is offered wherever the member itself is shown.
    /// </summary>
    public virtual bool DisplayEnum(object obj, int enumValue)
    {
        return Display(obj);
    }
}
