// Stand-in for the store's billing SDK (the store service is not rebuilt): every purchase answers
// unpaid and a restore restores nothing; only a test's own AnswerPaidForTests(true) makes a
// purchase answer paid.
using System;

public static class Billing {
	private static bool bAnswerPaid;

	// For tests only.
	public static void AnswerPaidForTests(bool paid) {
		bAnswerPaid = paid;
	}

	// Answers at once: onResult(productId, paid).
	public static void Purchase(string productId, Action<string, bool> onResult) {
		if (onResult != null) {
			onResult(productId, bAnswerPaid);
		}
	}

	// Nothing was ever bought, so nothing is restored: onResult(null, false), once.
	public static void RestorePurchases(Action<string, bool> onResult) {
		if (onResult != null) {
			onResult(null, false);
		}
	}
}
