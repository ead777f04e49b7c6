/*
 * Base client data: a CD key and a numeric host identifier.
 */
namespace ObriNo.Licensing.Core

{
public class ClientData { public string CDKEY { get; set; } public int HostID { get; set; } }

}
