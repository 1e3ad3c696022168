-- Tables that BTSData.WritData writes, for the example prefix WCP123 (types such as XXW123).
-- Station 1 writes WCP123001_05A, other stations WCP123001_06A; WCP123001_00A holds one summary
-- row per barcode. Other prefixes (WCP, PBP or BCP and three characters) need the same three tables.
create table WCP123001_05A (
    自動編號5 integer primary key autoincrement,
    PCM_BarCode text, No integer, date datetime, Result text, CompterName text,
    Device_id text, unit_id text, chl_id text,
    Cap1 real, Cap2 real, Cap3 real, Cap4 real, Cap5 real, Cap6 real, Cap7 real, Cap8 real, Cap9 real, Cap10 real
);
create table WCP123001_06A (
    自動編號6 integer primary key autoincrement,
    PCM_BarCode text, No integer, date datetime, Result text, CompterName text,
    Device_id text, unit_id text, chl_id text,
    Cap1 real, Cap2 real, Cap3 real, Cap4 real, Cap5 real, Cap6 real, Cap7 real, Cap8 real, Cap9 real, Cap10 real
);
create table WCP123001_00A (
    PCM_BarCode text primary key, Pack_BarCode text, result text,
    自動編號5 integer, Result5 text, Date5 datetime,
    自動編號6 integer, Result6 text, Date6 datetime
);
