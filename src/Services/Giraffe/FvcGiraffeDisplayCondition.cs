/*
 * Wraps a caller-supplied predicate as a business feature. IsApplicable invokes that delegate
 * again on every call, so the answer can change between calls.
 */
namespace Monetization.Services.Giraffe
{
	using System;

	using Common.Features;

	public class FvcGiraffeDisplayCondition : IBusinessFeature
	{
		private readonly Func<bool> _conditionsForDisplayGiraffe;

		public FvcGiraffeDisplayCondition(Func<bool> conditionsForDisplayGiraffe)
		{
			_conditionsForDisplayGiraffe = conditionsForDisplayGiraffe;
		}

		public bool IsApplicable()
		{
			return _conditionsForDisplayGiraffe.Invoke();
		}
	}
}
