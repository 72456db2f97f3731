/*
 * Change-notification flags that can be combined; for example, Key plus Value gives 5.
 */
using System;

namespace EvroTro.PCM.Utils
{
   [Flags]
   public enum RegChangeNotifyFilter
   {
      Key = 1,
      Attribute = 2,
      Value = 4,
      Security = 8
   }
}
