/*
 * Turns the state reported by ResourceLoader.Instance.GetState into a matching exception. None and
 * any unlisted state return without throwing.
 */
using System;
namespace IxdaVan { public static class ExceptionThrower { public static void ThrowOnError() { switch(ResourceLoader.Instance.GetState()) {
case CryptoMode.None: break;
case CryptoMode.Failure: throw new System.Exception();
case CryptoMode.InvalidArgument: throw new System.ArgumentException();
case CryptoMode.InvalidState: throw new System.InvalidOperationException();
case CryptoMode.Violation: throw new LicensingException();
}
} } }
