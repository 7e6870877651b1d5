using System.Collections.Generic;

namespace TemplateObjet
{
    /// <summary>
    /// The state shown of a task: what it does, its steps, and where it is in the current one.
    /// </summary>
    public class ProgressStats
    {
        private readonly List<ProgressStep> _Steps = new List<ProgressStep>();

        public string Doing { get; set; }
        public int Step { get; private set; }
        public int Count { get; private set; }

        public void ClearSteps()
        {
            _Steps.Clear();
        }

        public void AddStep(ProgressStep Step)
        {
            _Steps.Add(Step);
        }

        public void ChangeToStep(int Step, int Count)
        {
            this.Step = Step;
            this.Count = Count;
            if (Step >= 0 && Step < _Steps.Count)
                Doing = _Steps[Step].Title;
        }
    }
}
