-- ObvaDex general database: plug-in parameters.
-- Load with: sqlite3 general.db < general.sql

CREATE TABLE PluginParameter (
    ID INTEGER PRIMARY KEY,
    Plugin TEXT,
    Name TEXT,
    Value TEXT,
    Info TEXT
);

INSERT INTO PluginParameter (ID, Plugin, Name, Value, Info) VALUES (1, 'ObvaDex', 'FixedVersion', '1.0.0', 'ObvaDex 1.0.0');
