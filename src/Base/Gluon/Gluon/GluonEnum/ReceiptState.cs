namespace zenmetor.Gluon {
    /// <summary>
    /// Numeric order is not flow order: SENT is 1 while RECEIVED is 0. Do not compare states
    /// numerically.
    /// </summary>
    public enum ReceiptState {
        /**
         * The receipt was received by the edge server, and is waiting to be processed.
         */
        RECEIVED = 0,
        /**
         * The receipt was sent to the edge server.
         */
        SENT,
        /**
         * The edge server denied the transaction because it was already handled.
         */
        DENIED,
        /**
         * The edge server accepted the transaction, the receipt represents a created receipt on the sever side.
         */
        ACCEPTED
    }
}
