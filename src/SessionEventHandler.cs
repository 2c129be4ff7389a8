/*
 * Two callback signatures: one takes a GameSession, the other a session Identifier.
 */
using Interplanetary;

public delegate void SessionEventHandler(GameSession session);
public delegate void SessionSelectionHandler(Identifier sessionId);
