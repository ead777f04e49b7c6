/*
 * Event data that names an action; only this assembly creates instances.
 */
using System;

namespace Promotion
{
   public class ActionEventArgs : EventArgs
   {
      internal ActionEventArgs(string name)
      {
         Name = name;
      }

      public string Name { get; private set; }
   }
}
