/*
 * Test outcomes: success is zero, then failure, then cannot complete.
 */
namespace EvroTro.PCM.Utils
{
   public enum TestMon
   {
      TestSuccess,
      TestFail,
      TestCantComplete
   }
}
