// Stands in for the RSG promise library: the rejecting side shared by every pending promise.
using System;

namespace RSG
{
	public interface IRejectable
	{
		void Reject(Exception ex);
	}
}
