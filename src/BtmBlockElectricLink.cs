/// <summary>
/// A piece of electric line: it does nothing but carry the charge of its network through its
/// connectors (BtmBlockElectric). It exists as a class of its own so that it has a TypeFactory id.
/// </summary>
public class BtmBlockElectricLink : BtmBlockElectric
{
}
