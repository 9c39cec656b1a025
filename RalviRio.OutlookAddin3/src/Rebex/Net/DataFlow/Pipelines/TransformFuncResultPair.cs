using System;
using System.Collections.Generic;
using Rebex.Utils.Functional;

namespace Rebex.Net.DataFlow.Pipelines

{
    /// <summary> Represents a structure holding information about a <see cref="IDataFlowInputOutputNode{TInput,TOutput}"/> output and transform state. </summary>
    /// <typeparam name="TOutput"> The type of the data flow output. </typeparam>
    /// <typeparam name="TState"> The type of transform function state. </typeparam>
    static class TransformFuncResultPair
    {
        /// <summary>
        /// Generic helpers that let the compiler infer TState and TOutput at the call site.
        /// </summary>
        public static TransformFuncResultPair<TState, TOutput> MakeResult<TOutput, TState>(
            TState transformState,
            IEnumerable<TOutput> outputs)
        {
            return new TransformFuncResultPair<TState, TOutput>(transformState, outputs);
        }

        public static TransformFuncResultPair<TState, TOutput> MakeResult<TOutput, TState>(
            TState transformState,
            TOutput output)
        {
            // A single output is wrapped into a one-element sequence so both overloads yield the
            // same shape.
            return new TransformFuncResultPair<TState, TOutput>(transformState, output.ToEnumerable());
        }
    }


    /// <summary> Represents a structure holding information about a <see cref="IDataFlowInputOutputNode{TInput,TOutput}"/> outputs and transform state. </summary>
    /// <typeparam name="TOutput"> The type of the data flow output. </typeparam>
    /// <typeparam name="TState"> The type of transform function state. </typeparam>
    struct TransformFuncResultPair<TState, TOutput>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformFuncResultPair{TState, TOutput}"/> struct.
        /// </summary>
        /// <param name="transformState">The transform state.</param>
        /// <param name="outputs">The outputs.</param>
        /// <exception cref="System.ArgumentNullException">outputs or inputs</exception>
        public TransformFuncResultPair(TState transformState, IEnumerable<TOutput> outputs)
        {
            // Outputs may not be null, but the state may be, including null or default.
            if (outputs == null)
                throw new ArgumentNullException("outputs");

            _transformState = transformState;
            // The sequence is stored as given. If it is lazy, it is enumerated by whoever reads
            // Outputs.
            _outputs = outputs;
            // Only this constructor sets the flag. default(TransformFuncResultPair) bypasses it
            // and has IsValid false, a null Outputs and a default state, so check IsValid before
            // using Outputs.
            _isValid = true;
        }

        /// <summary>
        /// Gets the outputs.
        /// </summary>
        /// <value>The outputs.</value>
        public IEnumerable<TOutput> Outputs
        {
            get { return _outputs; }
        }

        /// <summary>
        /// Gets the transform state.
        /// </summary>
        /// <value>The transform state.</value>
        public TState TransformState
        {
            get { return _transformState; }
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

        readonly IEnumerable<TOutput> _outputs;
        readonly TState _transformState;
        readonly bool _isValid;
    }

}
