/*
 * Five step indices, each member valued at its own number, 0 to 4.
 */
namespace IxdaVan
{
  internal enum StepIndex
  {
    Step0 = 0,
    Step1 = 1,
    Step2 = 2,
    Step3 = 3,
    Step4 = 4
  }
}
