// Fdg is the statement's column list by the name HubSpotCallHandler.w checks it under: joined to the engine's
// SqlCollection<SqlColumn> by an alias.
global using Fdg = EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>;
