/*
 * Declares delegate signatures for boolean checks of actual against expected strings and
 * parameterless commands.
 */
using System;
using System.Security.Principal;
using System.Xml.Serialization;

namespace Engine.Test
{
    public delegate bool TestPredicate(TestScript script, String actual, String expected);

    public delegate void CommandHandler();

}
