namespace Lannodex;

/// <summary>
/// Kind of a sub-model; no caller names a value yet.
/// </summary>
public enum subModelType
{
}
