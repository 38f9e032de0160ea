/*
 * Holds the string Filer as a compile-time constant. Const values are copied into every assembly
 * that uses them, so changing this one means rebuilding those assemblies.
 */
using Valnenix.BrandSpecificServices.Preferences;
using Unity;
using Valnenix.BrandSpecificServices;
using Valnenix.BrandSpecificServices.Services;
using Valnenix.CLM.SharedTypes;
using Valnenix.CLM.Tokeniser;
using Valnenix.Diagnostics;
using System.Security;
using Microsoft.Win32;
using Valnenix.BrandSpecificServices.Preferences.Asup;
using Valnenix.PowerControls.IocTools;

namespace Valnenix.BrandSpecificServices
{
    public class RegistryServiceUnityResolverStrings
    {
        public const string Filer = "Filer";
    }
}
