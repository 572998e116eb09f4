/*
 * A game component that gets a StorageDevice for one player through the Guide's storage device
 * selector. PromptForDevice asks for the selector, which Update shows as soon as the Guide is not
 * visible. When the player cancels it, DeviceSelectorCanceled is raised; when the chosen device
 * is disconnected, DeviceDisconnected is raised. A handler answering Force in the event args
 * makes the manager show the selector again.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
#endregion

/// <summary>
/// A game component that manages the StorageDevice of one player.
/// </summary>
public class StorageDeviceManager : GameComponent
{
    private PlayerIndex player;
    private StorageDevice device;
    private bool showSelector = false;
    private bool wasConnected = false;

    /// <summary>
    /// Raised when the player cancels the storage device selector.
    /// </summary>
    public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;

    /// <summary>
    /// Raised when the selected storage device is disconnected.
    /// </summary>
    public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;

    /// <summary>
    /// Creates a new StorageDeviceManager for the given player.
    /// </summary>
    public StorageDeviceManager(Game game, PlayerIndex player)
        : base(game)
    {
        this.player = player;
    }

    /// <summary>
    /// Gets the selected storage device, or null while there is none.
    /// </summary>
    public StorageDevice Device
    {
        get { return device; }
    }

    /// <summary>
    /// Asks for the storage device selector; it is shown on the next Update in which the Guide
    /// is not visible.
    /// </summary>
    public void PromptForDevice()
    {
        showSelector = true;
    }

    public override void Update(GameTime gameTime)
    {
        // Notice a device that was connected and is no longer.
        if (wasConnected && !device.IsConnected)
        {
            wasConnected = false;

            StorageDeviceEventArgs args = new StorageDeviceEventArgs();
            if (DeviceDisconnected != null)
            {
                DeviceDisconnected(this, args);
            }
            if (args.EventResponse == StorageDeviceSelectorEventResponse.Force)
            {
                PromptForDevice();
            }
        }

        if (showSelector && !Guide.IsVisible)
        {
            showSelector = false;
            Guide.BeginShowStorageDeviceSelector(player, SelectorClosed, null);
        }

        base.Update(gameTime);
    }

    /// <summary>
    /// Called when the storage device selector closes, with or without a device.
    /// </summary>
    private void SelectorClosed(IAsyncResult result)
    {
        device = Guide.EndShowStorageDeviceSelector(result);

        if (device != null)
        {
            wasConnected = device.IsConnected;
            return;
        }

        StorageDeviceEventArgs args = new StorageDeviceEventArgs();
        if (DeviceSelectorCanceled != null)
        {
            DeviceSelectorCanceled(this, args);
        }
        if (args.EventResponse == StorageDeviceSelectorEventResponse.Force)
        {
            PromptForDevice();
        }
    }
}
