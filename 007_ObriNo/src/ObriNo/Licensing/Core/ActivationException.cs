/*
 * Exception that carries an activation error code for callers to inspect.
 */
using System;






namespace ObriNo.Licensing.Core

{
public class ActivationException : Exception { public ActivationError ActivationError { get; private set; }
    /// <summary>
    /// The message is the error's ToString text, so the code shows up in logs.
    /// </summary>
    public ActivationException(ActivationError activationError) : base(activationError.ToString()) { ActivationError = activationError; } }

}
