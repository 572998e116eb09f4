/*
 * Carries a flag with a storage device prompt event telling whether the selector prompt is
 * visible; the auto property starts false, and handlers can read or change it.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

/// <summary>
/// A custom class containing information pertaining to the storage device prompt.
/// </summary>
public class StorageDevicePromptEventArgs : EventArgs
{
    /// <summary>
    /// Creates a new instance of StorageDevicePromptEventArgs.
    /// </summary>
    public StorageDevicePromptEventArgs()
    {
    }

    /// <summary>
    /// Gets or sets whether the storage device selector prompt is visible.
    /// </summary>
    public bool PromptForDevice
    {
        get;
        set;
    }
}
