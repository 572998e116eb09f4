/*
 * Carries a StorageDeviceSelectorEventResponse with a storage device selection event so handlers
 * can read or set it; the auto property holds the enum's default value until something assigns it.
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
/// A custom class containing information pertaining to storage device selection.
/// </summary>
public class StorageDeviceEventArgs : EventArgs
{
    /// <summary>
    /// Creates a new instance of StorageDeviceEventArgs.
    /// </summary>
    public StorageDeviceEventArgs()
    {
    }

    /// <summary>
    /// Gets or sets the event response for the selector.
    /// </summary>
    public StorageDeviceSelectorEventResponse EventResponse
    {
        get;
        set;
    }
}
