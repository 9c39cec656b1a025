using System;
using System.Collections;
using System.Linq;
using Rebex.Utils.Functional;

namespace Rebex.Net.DataFlow

{

    /// <summary> Represents a structure holding information about data flow node and associated data. </summary>
    internal class NodeResultPair
    {
        /// <summary> Initializes a new instance of the <see cref="NodeResultPair"/> class. </summary>
        /// <param name="node"> The data flow node. </param>
        /// <param name="result"> The result associated with the data flow node. </param>
        public NodeResultPair(IDataFlowNode node, object result)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            Node = node;
            Result = result;
            // The inner builder is wrapped with Memoize. The string is built on the first
            // ResultString read and reused afterwards, so later changes to a mutable Result are
            // not reflected.
            createResultStringFunc = createResultStringInner;
            createResultStringFunc = createResultStringFunc.Memoize();
        }

        /// <summary> Gets the data flow node. </summary>
        /// <value> The data flow node. </value>
        public IDataFlowNode Node { get; private set; }

        /// <summary> Gets the result associated with the node. </summary>
        /// <value> Data. </value>
        public object Result { get; private set; }

        /// <summary> Gets the string representing the result. </summary>
        /// <value> The result string.</value>
        public string ResultString
        {
            get { return createResultStringFunc(); }
        }

        string createResultStringInner()
        {
            if (Result == null)
                return "<null>";

            // String implements IEnumerable<char> and is excluded so it prints whole rather than
            // as one entry per character.
            if (Result is IEnumerable && Result.GetType() != typeof(string))
                return createResultForEnumerable((IEnumerable) Result);

            return Result.ToString();
        }

        static string createResultForEnumerable(IEnumerable enumerableResult)
        {
            // Materialised once, so a one-shot sequence is enumerated a single time.
            object[] resultValues = enumerableResult.Cast<object>().ToArray();
            if (!resultValues.Any())
            {
                return "<empty IEnumerable>";
            }

            if (resultValues.Length == 1)
            {
                // A single element prints without the numbering.
                return resultValues[0].ToString();
            }

            int valueIndex = 0;
            // Example: two values a and b give "Result 0: a;Result 1: b;".
            return
                resultValues.Aggregate(
                    new System.Text.StringBuilder(),
                    (builder, value) => builder.AppendFormat("Result {0}: {1};", valueIndex++, value))
                            .ToString();
        }

        readonly Func<string> createResultStringFunc;
    }

}
