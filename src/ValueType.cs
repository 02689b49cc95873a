/// <summary>How an attribute change is given: a flat amount or ten-thousandths.</summary>
public enum ValueType
{
    fixedValue = 0,
    percentage = 1,
}
