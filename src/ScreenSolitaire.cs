using UnityEngine;

/// <summary>
/// Defines no behaviour of its own beyond ScreenBase.
/// </summary>
public class ScreenSolitaire : ScreenBase
{

}
