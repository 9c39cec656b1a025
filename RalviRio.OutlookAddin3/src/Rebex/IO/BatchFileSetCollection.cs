/*
 * Keeps batch file sets in order; one constructor seeds the list with a single set.
 */
using System.Collections.Generic;
using Rebex.Tasks;

namespace Rebex.IO
{
	internal class BatchFileSetCollection : List<BatchFileSet>
	{
		public BatchFileSetCollection()
		{
		}

		public BatchFileSetCollection(BatchFileSet initialSet)
		{
			Add(initialSet);
		}
	}
}
