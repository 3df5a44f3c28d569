/*
 * Defines composite-format templates and fixed field values for pipe-separated KEY=value messages.
 * Each template takes its string.Format arguments in placeholder order, and the remaining
 * constants supply fixed text for fields such as MSGCODE, BUYSELL, MKTTYPE, PROCLI and EXDIFLAG.
 */
namespace RENBEMEX.OMS.Common
{
 /// <summary>
 /// Summary description for STPSwitchMessageConstants.
 /// </summary>
 public class STPSwitchMessageConstants
 {
  /// <summary>
  /// SPREADPRICE is written empty here, so this template has 15 placeholders, {0} to {14}, while
  /// the spread template fills SPREADPRICE as {14} and moves USERREMARKS to {15}.
  /// </summary>
  public const string MSG_FORMAT_TRADE_CONFIRMATION = "MSGCODE={0}|ORDNO={1}|TRDNO={2}|TOKENNO={3}|BUYSELL={4}|QTY={5}|PRICE={6}|MKTTYPE={7}|CLIENTID={8}|PARTICIPANTCODE={9}|CLEARINGMEMBERID={10}|TRDTIME={11}|USERID={12}|PROCLI={13}|SPREADPRICE=|USERREMARKS={14}";
  public const string MSG_FORMAT_TRADE_MODIFICATION_CONFIRMATION = "MSGCODE={0}|ORDNO={1}|TRDNO={2}|OLDPROCLI={3}|NEWPROCLI={4}|OLDCLIENTID={5}|NEWCLIENTID={6}|USERREMARKS={7}|TRDUPDTIME={8}";
  public const string MSG_FORMAT_EXDEXDI_ENTRY_CONFIRMATION = "MSGCODE={0}|EXNO={1}|TOKENNO={2}|BUYSELL={3}|QTY={4}|USERID={5}|TMID={6}|CMID={7}|PARTICIPANTCODE={8}|PROCLI={9}|CLIENTID={10}|LASTMODIFIEDTIME={11}|STATUSREQ={12}|EXDIFLAG={13}|USERREMARKS={14}";
  public const string MSG_FORMAT_CP_TRADE_ACCEPTorREJECT = "MSGCODE={0}|ORDNO={1}|TRDNO={2}|TRADESTATUS={3}|USERREMARKS={4}|TRDUPDTIME={5}";
  public const string MSG_FORMAT_SPREAD_TRADE_CONFIRMATION = "MSGCODE={0}|ORDNO={1}|TRDNO={2}|TOKENNO={3}|BUYSELL={4}|QTY={5}|PRICE={6}|MKTTYPE={7}|CLIENTID={8}|PARTICIPANTCODE={9}|CLEARINGMEMBERID={10}|TRDTIME={11}|USERID={12}|PROCLI={13}|SPREADPRICE={14}|USERREMARKS={15}";
  public const string MSG_CODE_STPSWITCH_TRADE_CONFIRMATION = "2222";
  /// <summary>
  /// Holds the same "31091" as MSG_CODE_STPSWITCH_CP_TRADE_MODIFICATION, so a switch over these
  /// strings cannot list both as case labels.
  /// </summary>
  public const string MSG_CODE_STPSWITCH_TRADE_MODIFICATION = "31091";
  public const string MSG_CODE_STPSWITCH_EXDEXDI_ENTRY_CONFIRMATION = "31111";
  public const string MSG_CODE_STPSWITCH_CP_TRADE_MODIFICATION = "31091";
  public const string VALUE_BUY = "B";
  public const string VALUE_SELL = "S";
  public const string VALUE_MARKTYPE_NORMAL = "N";
  public const string VALUE_MARKTYPE_AUCTION = "A";
  public const string VALUE_PROCLI_CLI = "C";
  public const string VALUE_PROCLI_PRO = "P";
  public const string VALUE_PROCLI_INST = "I";
  public const string VALUE_STATUS_PENDING = "0";
  public const string VALUE_CP_TRADES_ACCEPTED = "17";
  public const string VALUE_CP_TRADES_REJECTED = "18";
  /// <summary>
  /// The EX, DEX and DI flags are the strings "1", "2" and "3", inserted as text into the EXDIFLAG
  /// field of the entry template.
  /// </summary>
  public const string VALUE_EXDIFLAG_EX = "1";
  public const string VALUE_EXDIFLAG_DEX = "2";
  public const string VALUE_EXDIFLAG_DI = "3";
 }
}
