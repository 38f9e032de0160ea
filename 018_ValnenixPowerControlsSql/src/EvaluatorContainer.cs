using System;

namespace Valnenix.PowerControls.Types
{
    /// <summary>
    /// The evaluation (trial) state the program's stores are opened under, registered once in
    /// the container; false: not an evaluation. Nothing in this program reads it back.
    /// </summary>
    public class EvaluatorContainer : IDisposable
    {
        public EvaluatorContainer(bool isEvaluation)
        {
            IsEvaluation = isEvaluation;
        }

        public bool IsEvaluation { get; private set; }

        public void Dispose()
        {
        }
    }
}
