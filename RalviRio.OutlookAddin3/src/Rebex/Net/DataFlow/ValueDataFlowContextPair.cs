using System;

namespace Rebex.Net.DataFlow

{
    /// <summary> Represents a structure holding information about a <see cref="IDataFlowInputNode{TInput}"/> input and an associated <see cref="IDataFlowContext"/> context. </summary>
    /// <typeparam name="TInput"> The type of the context. </typeparam>
    class ValueDataFlowContextPair
    {
        /// <summary>
        /// Takes input first, but the struct constructor takes the context first. This helper fixes
        /// the order and lets TInput be inferred.
        /// </summary>
        public static ValueDataFlowContextPair<TInput> MakePair<TInput>(
            TInput input,
            IDataFlowContext dataFlowContext)
        {
            return new ValueDataFlowContextPair<TInput>(dataFlowContext, input);
        }
    }

    /// <summary> Represents a structure holding information about a <see cref="IDataFlowInputNode{TInput}"/> input and an associated <see cref="IDataFlowContext"/> context. </summary>
    /// <typeparam name="TInput"> The type of the context. </typeparam>
    struct ValueDataFlowContextPair<TInput>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueDataFlowContextPair{TInput}"/> struct.
        /// </summary>
        /// <param name="dataFlowContext">The data flow context.</param>
        /// <param name="input">The input value.</param>
        /// <exception cref="System.ArgumentNullException">dataFlowContext or input</exception>
        public ValueDataFlowContextPair(
            [NotNull] IDataFlowContext dataFlowContext,
            [NotNull] TInput input)
        {
            if (dataFlowContext == null)
                throw new ArgumentNullException("dataFlowContext");
            // The object cast allows the null check for an unconstrained TInput. For value types,
            // the boxed value is never null.
            if ((Object) input == null)
                throw new ArgumentNullException("input");

            _dataFlowContext = dataFlowContext;
            _input = input;
            // default(ValueDataFlowContextPair) skips the constructor and has IsValid false with a
            // null context. Check IsValid before reading DataFlowContext.
            _isValid = true;
        }

        /// <summary>
        /// True if the structure is valid.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the structure is valid; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsValid
        {
            get { return _isValid; }
        }

        /// <summary>
        /// Gets the data flow context.
        /// </summary>
        /// <value>The data flow context.</value>
        public IDataFlowContext DataFlowContext
        {
            get { return _dataFlowContext; }
        }

        /// <summary>
        /// Gets the input value.
        /// </summary>
        /// <value>The input value.</value>
        public TInput Input
        {
            get { return _input; }
        }

        readonly IDataFlowContext _dataFlowContext;
        readonly TInput _input;
        readonly bool _isValid;
    }

}
