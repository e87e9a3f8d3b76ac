/*
 * Serializable class with no state; its constructor only calls Bootstrapper.Initialize.
 */
using System;
using System.Windows.Forms;

[Serializable]
class ILLicenseModule
{
    public ILLicenseModule()
    {
        Bootstrapper.Initialize();
    }
}
