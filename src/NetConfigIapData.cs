/// <summary>
/// The purchase config the server answers (NetIapData.data): the DES-encrypted address of the
/// purchase config, decrypted in place once loaded.
/// </summary>
public class NetConfigIapData
{
    public string initUrl;
}
