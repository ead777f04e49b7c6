/*
 * Controls an iterative loop through StartIterations, NeedStopIterations and FinishIterations, and
 * holds the accuracy limit and the accuracy reached.
 */
namespace Bravania.Util {
	public interface IIterationController {
		double AccuracyLimit { get; set; }

		double ReachedAccuracy { get; }

		bool StartIterations(int count, double accuracy);

		bool NeedStopIterations(int count, double accuracy);

		void FinishIterations();
	}
}
