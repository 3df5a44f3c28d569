-- The table that DBAccessor.UpdateBCastExgMessages fills and the procedure it calls.
-- Apply each batch (the parts between GO lines) in turn.
CREATE TABLE BCastExchMsgs
(
	SegmentId int NOT NULL,
	MsgCode int NOT NULL,
	MsgTime int NOT NULL,
	ActionCode varchar(20) NOT NULL,
	MsgLen int NOT NULL,
	Msgs varchar(max) NULL
)
GO
CREATE PROCEDURE stp_InsertBCastExchMsgs
	@SegmentId int,
	@MsgCode int,
	@MsgTime int,
	@ActionCode varchar(20),
	@MsgLen int,
	@Msgs varchar(max)
AS
INSERT INTO BCastExchMsgs (SegmentId, MsgCode, MsgTime, ActionCode, MsgLen, Msgs)
VALUES (@SegmentId, @MsgCode, @MsgTime, @ActionCode, @MsgLen, @Msgs)
GO
