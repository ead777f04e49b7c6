namespace LanviLin.Polynomial
{
	/// <summary>
	/// Matrix calculation mode for the polynomial spline.
	/// </summary>
	public enum CalculationMode : byte
	{
        /// <summary>
        /// Speedy method.
        /// </summary>
		Fast,
        /// <summary>
        /// Recursive method.
        /// </summary>
        Recursive,
        /// <summary>
        /// General method.
        /// </summary>
        Gauss
	}
}
