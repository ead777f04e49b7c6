/*
 * Data carried when activating a license, adding a version string.
 */
using System;






namespace ObriNo.Licensing.Core

{
public class ActivationData : ClientData { public string Version { get; set; } }

}
