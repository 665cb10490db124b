using System;
using RenriRix.Enums;
using RenriRix.Handlers;

namespace RenriRix.Factories
{
    public static class MCCExceptionFactory
    {
        /// <summary>Creates the error of a resource code, with its text; codes named Warning* are warnings.</summary>
        public static MCCException CreateMCCException(ResourceCode code, Exception inner)
        {
            var level = code.ToString().StartsWith("Warning") ? ErrorLevel.WARNING : ErrorLevel.ERROR;
            return new MCCException(code, level, Resources.ResourceManager.GetString(code.ToString()) ?? code.ToString(), inner);
        }
    }
}
