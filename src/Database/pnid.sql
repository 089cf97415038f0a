-- ObvaDex library and project database.
-- Load with: sqlite3 pnid.db < pnid.sql
-- Company 1 rows are shared with everyone, company 0 is this installation, company 2 another one.

CREATE TABLE pidCompany (
    ID INTEGER PRIMARY KEY,
    Name TEXT
);

CREATE TABLE pidSystem (
    ID INTEGER PRIMARY KEY,
    Name TEXT,
    Code TEXT,
    CompanyID INTEGER NOT NULL
);

CREATE TABLE pidDimension (
    ID INTEGER PRIMARY KEY,
    Name TEXT
);

CREATE TABLE pidMaterial (
    ID INTEGER PRIMARY KEY,
    Name TEXT,
    Code TEXT
);

CREATE TABLE pidConnType (
    ID INTEGER PRIMARY KEY,
    Name TEXT
);

CREATE TABLE pidBrand (
    ID INTEGER PRIMARY KEY,
    Name TEXT,
    AddedBy INTEGER NOT NULL,
    ShowTo INTEGER NOT NULL
);

CREATE TABLE pidProject (
    ID INTEGER PRIMARY KEY,
    Name TEXT,
    CompanyID INTEGER NOT NULL
);

CREATE TABLE Component (
    ID INTEGER PRIMARY KEY,
    Type TEXT,
    Name TEXT,
    Data BLOB,
    Image BLOB,
    showTo INTEGER NOT NULL
);

CREATE TABLE projectComponent (
    ID INTEGER PRIMARY KEY,
    ComponentID INTEGER NOT NULL,
    ProjectID INTEGER NOT NULL,
    Label TEXT,
    Guid TEXT,
    Scale REAL NOT NULL,
    SystemID INTEGER NOT NULL,
    DimensionID INTEGER NOT NULL,
    MaterialID INTEGER NOT NULL,
    ConnTypeID INTEGER NOT NULL,
    BrandID INTEGER NOT NULL,
    Model TEXT,
    Notes TEXT,
    onPipe INTEGER
);

CREATE TABLE pipeLine (
    ID INTEGER PRIMARY KEY,
    Label TEXT,
    SystemID INTEGER NOT NULL,
    ProjectID INTEGER NOT NULL,
    DimensionID INTEGER NOT NULL,
    MaterialID INTEGER
);

INSERT INTO pidCompany (ID, Name) VALUES (0, 'This installation');
INSERT INTO pidCompany (ID, Name) VALUES (1, 'Shared');
INSERT INTO pidCompany (ID, Name) VALUES (2, 'Other company');

INSERT INTO pidSystem (ID, Name, Code, CompanyID) VALUES (1, 'Bilge', 'B', 1);
INSERT INTO pidSystem (ID, Name, Code, CompanyID) VALUES (2, 'Fresh Water', 'FW', 1);
INSERT INTO pidSystem (ID, Name, Code, CompanyID) VALUES (3, 'Sea Water', 'SW', 1);
INSERT INTO pidSystem (ID, Name, Code, CompanyID) VALUES (4, 'Fuel', 'F', 1);
INSERT INTO pidSystem (ID, Name, Code, CompanyID) VALUES (5, 'Grey Water', 'GW', 0);
INSERT INTO pidSystem (ID, Name, Code, CompanyID) VALUES (6, 'Black Water', 'BW', 2);

-- The code takes the first dimension whose name is inside a layer name, so a name that
-- contains another (1 1/2" contains 1/2" and 2") comes first.
INSERT INTO pidDimension (ID, Name) VALUES (1, 'DN15');
INSERT INTO pidDimension (ID, Name) VALUES (2, 'DN25');
INSERT INTO pidDimension (ID, Name) VALUES (3, 'DN40');
INSERT INTO pidDimension (ID, Name) VALUES (4, 'DN50');
INSERT INTO pidDimension (ID, Name) VALUES (5, 'DN100');
INSERT INTO pidDimension (ID, Name) VALUES (6, 'Ø12');
INSERT INTO pidDimension (ID, Name) VALUES (7, 'Ø22');
INSERT INTO pidDimension (ID, Name) VALUES (8, '1 1/2"');
INSERT INTO pidDimension (ID, Name) VALUES (9, '1/2"');
INSERT INTO pidDimension (ID, Name) VALUES (10, '1"');
INSERT INTO pidDimension (ID, Name) VALUES (11, '2"');
INSERT INTO pidDimension (ID, Name) VALUES (12, '2x3');
INSERT INTO pidDimension (ID, Name) VALUES (13, '300');
INSERT INTO pidDimension (ID, Name) VALUES (14, 'Special');

INSERT INTO pidMaterial (ID, Name, Code) VALUES (1, 'Stainless Steel', 'SS');
INSERT INTO pidMaterial (ID, Name, Code) VALUES (2, 'Copper Nickel', 'CuNi');
INSERT INTO pidMaterial (ID, Name, Code) VALUES (3, 'PVC', 'PVC');

INSERT INTO pidConnType (ID, Name) VALUES (1, 'Flanged');
INSERT INTO pidConnType (ID, Name) VALUES (2, 'Threaded');
INSERT INTO pidConnType (ID, Name) VALUES (3, 'Welded');

INSERT INTO pidBrand (ID, Name, AddedBy, ShowTo) VALUES (1, 'Alfa', 1, 1);
INSERT INTO pidBrand (ID, Name, AddedBy, ShowTo) VALUES (2, 'Bravo', 1, 1);
INSERT INTO pidBrand (ID, Name, AddedBy, ShowTo) VALUES (3, 'Charlie', 0, 0);

INSERT INTO pidProject (ID, Name, CompanyID) VALUES (1, 'Demo Yacht', 0);

INSERT INTO Component (ID, Type, Name, showTo) VALUES (1, 'VALVE', 'Gate Valve', 1);
INSERT INTO Component (ID, Type, Name, showTo) VALUES (2, 'VALVE', 'Ball Valve', 1);
INSERT INTO Component (ID, Type, Name, showTo) VALUES (3, 'EQUIPMENT', 'Bilge Pump', 1);
INSERT INTO Component (ID, Type, Name, showTo) VALUES (4, 'FITTING', 'Strainer', 1);
INSERT INTO Component (ID, Type, Name, showTo) VALUES (5, 'HOSE', 'Hose Connector', 1);
INSERT INTO Component (ID, Type, Name, showTo) VALUES (6, 'EQUIPMENT', 'Tank', 0);
INSERT INTO Component (ID, Type, Name, showTo) VALUES (7, 'VALVE', 'Check Valve', 2);
INSERT INTO Component (ID, Type, Name, showTo) VALUES (518, 'SYMBOLS', 'JOIN', 1);
INSERT INTO Component (ID, Type, Name, showTo) VALUES (523, 'SYMBOLS', 'JUMP', 1);
INSERT INTO Component (ID, Type, Name, showTo) VALUES (524, 'SYMBOLS', 'FLOW', 1);

-- Component geometry: UPDATE Component SET Data = X'...' WHERE ID = n; lines made by
-- csMethods.Serialize on stand-in geometry go below this line.
