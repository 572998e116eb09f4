/*
 * What a handler of a StorageDeviceManager event answers. Cancel, the default value, leaves the
 * manager without a device; Force makes it show the storage device selector again.
 */

/// <summary>
/// The responses a handler can give to a storage device selection event.
/// </summary>
public enum StorageDeviceSelectorEventResponse
{
    /// <summary>
    /// Don't ask again; the game goes on without a storage device.
    /// </summary>
    Cancel,

    /// <summary>
    /// Show the storage device selector again.
    /// </summary>
    Force,
}
