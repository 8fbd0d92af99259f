/*
 * Provides an operation's modal status as a network message dialog: Create opens the dialog and
 * Destroy closes it, so Create must come first.
 */
using Zenmetor.ContractKiller3;

namespace Services
{
    public class OperationStatusDialog : IOperationStatus
    {
        private NetworkMessageDialog _dialog;

        public OperationStatusDialog() {}

        public void Create() {
            _dialog = NetworkMessageDialog.Create();
        }

        public void Destroy() {
            _dialog.Destroy();
        }

        public string text {set{}}
    }
}
