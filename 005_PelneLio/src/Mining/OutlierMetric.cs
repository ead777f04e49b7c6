/*
 * Maps a normalized distance to a neighbor weight of the form 1 - multiple*distance^power. The
 * constructor checks both arguments and precomputes ipower, so Weight can pick the cheapest
 * formula; with multiple 0 every distance weighs 1.
 */
#region Using directives

using System;
using Bravania.Util;

#endregion

namespace PelneLio.Mining
{
   [Serializable]
   public sealed class OutlierMetric: IOutlierMetric, ICloneable
   {
      private double power;
      private double multiple;
      private int ipower;

      public OutlierMetric()
         : this(0, 1)
      {}
      
      public OutlierMetric(double multiple, double power)
      {
         if (power <= 0)
            throw new ArgumentException("Nonpositive power");

         if (multiple < 0 || multiple >= 1)
            throw new ArgumentException("Incorrect multiple");

         this.power = power;
         this.multiple = multiple;
         // ipower is 0 when multiple is 0 (constant weight), -1 for a fractional power (Math.Pow
         // is used), else the integer power; e.g. power 2.5 gives -1 and power 3 gives 3.
         ipower = (multiple == 0? 0:
            Math.Floor(power) != power? -1: (int)power);
      }

      #region IMetric Members

      public double Power
      {
         get {return power;}
      }

      public double Multiple
      {
         get {return multiple;}
      }

      /// <summary>
      /// For distance in [0,1] the result stays in (0,1], since multiple &lt; 1; e.g. multiple 0.5,
      /// power 2, distance 0.4 gives 1-0.5*0.16 = 0.92.
      /// </summary>
      public double Weight(double distance)
      {
         switch (ipower)
         {
            case -1: return 1-multiple*Math.Pow(distance, power);
            case 0: return 1.0;
            case 1: return 1-multiple*distance;
            default: return 1-multiple*RealMath.Pow(distance, ipower);
         }
      }

      #endregion

      #region ICloneable Members

      public object Clone()
      {
         return MemberwiseClone();
      }

      #endregion
   }
}
