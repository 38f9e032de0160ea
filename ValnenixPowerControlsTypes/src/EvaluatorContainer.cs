using System;

namespace Valnenix.PowerControls.Types
{
    /// <summary>
    /// The evaluators a process manager hands to every data store it opens (one instance per
    /// program, registered once in the SQL program's container); released with the process manager.
    /// </summary>
    public class EvaluatorContainer : IDisposable
    {
        private readonly bool evaluating;

        public EvaluatorContainer(bool evaluating)
        {
            this.evaluating = evaluating;
        }

        public void Dispose()
        {
        }
    }
}
