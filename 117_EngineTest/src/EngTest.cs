using System;
using SelnoZo.Mathcad.Document;
using System.Security.Principal;
using SelnoZo.Mathcad.Application;
using SelnoZo.Mathcad.MathML;
using SelnoZo.Mathcad.Server;
using Mcad = SelnoZo.Mathcad;
using System.Xml.Serialization;

namespace Engine.Test
{
    /// <summary>
    /// Returns true when the actual result matches the expected one for the given script.
    /// </summary>
    public delegate bool TestPredicate(TestScript script, String actual, String expected);

    /// <summary>
    /// Handler for a command that takes no arguments and returns nothing.
    /// </summary>
    public delegate void CommandHandler();

}
