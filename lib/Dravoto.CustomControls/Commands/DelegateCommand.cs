using System;

namespace Dravoto.CustomControls.Commands
{
    /// <summary>
    /// The custom controls' name for <see cref="Common.Commands.DelegateCommand"/>: a command that
    /// runs an action.
    /// </summary>
    public class DelegateCommand : Common.Commands.DelegateCommand
    {
        public DelegateCommand(Action execute)
            : base(execute)
        {
        }
    }
}
