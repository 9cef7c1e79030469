/*
 * Calls Update from the static constructor before the class is first used.
 */
using System;using System.IO;using System.Collections.Generic;using System.Text;
namespace RalmeRex
{
public class values
{
    static values()
                {
                    Update();
                }
    /// <summary>
    /// Public, so callers can also call it directly.
    /// </summary>
    public static void Update()
                {
                }
    }
}
