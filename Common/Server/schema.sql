-- The test server's database as the analysis program reads it (Common.MySql, MySqlHelper9 and
-- the SQL of the program's own files). A channel is keyed by dev_uid (device type << 24 | device
-- id), unit_id and chl_id; a test by the channel and test_id. Servers from version 2048 on keep
-- h_test, h_bts612_chlmap, h_bts613_step, h_bts85_step and bts_step_modify also as copies with a
-- suffix (h_test_2024, ...), found through MySql.LookForTableName.
-- Load: mariadb btsda < schema.sql

CREATE TABLE server_info (svr_version INT, svr_version_str VARCHAR(64));
INSERT INTO server_info VALUES (1888, '');

-- channel: the channel's current test and voltage range
CREATE TABLE channel (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, rng_vol INT);

CREATE TABLE h_test (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, test_guid VARCHAR(64),
    step_id INT, rng_cur DOUBLE, rng_cur_d DOUBLE, start_time DATETIME, end_time DATETIME NULL,
    ndc_path VARCHAR(512), barcode VARCHAR(128), remark VARCHAR(512), batch_no VARCHAR(128), test_name VARCHAR(128),
    step_name VARCHAR(256), creator VARCHAR(128), info VARCHAR(512), battery_mass DOUBLE);

CREATE TABLE test_note (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, pair_id INT,
    batch_no VARCHAR(128), test_name VARCHAR(128), step_name VARCHAR(256), creator VARCHAR(128), info VARCHAR(512), battery_mass DOUBLE);

CREATE TABLE test_modify (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, modify_index INT,
    batch_no VARCHAR(128), test_name VARCHAR(128), step_name VARCHAR(256), creator VARCHAR(128), info VARCHAR(512), battery_mass DOUBLE);

-- chl_map_id: the channel; aux_chl_map_id 0 is the channel's own row, others its aux channels
CREATE TABLE h_bts612_chlmap (dev_uid INT UNSIGNED, unit_id INT, chl_map_id INT, test_id INT UNSIGNED,
    aux_chl_map_id INT, chl_type INT, rng_vol INT, rng_temp INT);

CREATE TABLE bts612_auxchannel (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, rng_vol INT, rng_temp INT);

-- parallel channels of a test
CREATE TABLE h_multichl (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, mulchl_id INT);

CREATE TABLE h_bts613_step (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED,
    step_id INT, step_type INT, rng_cur DOUBLE, bitmap_data BLOB, step_data MEDIUMBLOB);

CREATE TABLE bts_step_modify (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, modify_index INT,
    modify_step_id INT, max_seq_id INT UNSIGNED, step_id INT, step_type INT, bitmap_data BLOB, step_data MEDIUMBLOB);

CREATE TABLE h_bts85_step (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, step_data MEDIUMBLOB);

CREATE TABLE bts_step_modify85 (dev_uid INT UNSIGNED, chl_id INT, test_id INT UNSIGNED, modify_index INT,
    modify_step_id INT, max_seq_id INT UNSIGNED, step_data MEDIUMBLOB);

-- the step plan as started (modify_id 0) or modified, as Step.xml text
CREATE TABLE step_xml (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, modify_id INT,
    step_name VARCHAR(256), step_xml MEDIUMTEXT);

-- test move_* continues test (dev_uid, unit_id, chl_id, test_id), which reached max_seq_id;
-- cur_move_index counts the moves of the chain that starts with first_test_index
CREATE TABLE h_bts_step_move (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, max_seq_id INT UNSIGNED,
    move_dev_uid INT UNSIGNED, move_unit_id INT, move_chl_id INT, move_test_id INT UNSIGNED,
    first_test_index BIGINT UNSIGNED, cur_move_index INT UNSIGNED);

CREATE TABLE hc_Start (dev_uid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, itemId VARCHAR(64),
    applyId VARCHAR(64), barcode VARCHAR(128), equipmentCode VARCHAR(64), eleEquipmentCode VARCHAR(64), actTime DATETIME,
    baseInfoId VARCHAR(64), testDataFilePath VARCHAR(512), subId VARCHAR(64), billId VARCHAR(64), flowNo VARCHAR(64),
    itemName VARCHAR(128), applyCode VARCHAR(64), processName VARCHAR(128), upd_dt DATETIME);

-- 9-series: a channel is keyed by its middle unit's nuid and real channel id; test ids are
-- unique on the server
CREATE TABLE bts902_test (nuid INT UNSIGNED, unit_id INT, chl_id INT, test_id INT UNSIGNED, barcode VARCHAR(128),
    batch VARCHAR(128), creator VARCHAR(128), stepname VARCHAR(256), battery_model VARCHAR(128),
    start_time DATETIME(3), end_time DATETIME(3) NULL, reserved_data1 BLOB);

CREATE TABLE bts902_step_xml (nuid INT UNSIGNED, chl_id INT, test_id INT UNSIGNED, modify_id INT,
    step_name VARCHAR(256), step_xml MEDIUMTEXT);

-- one block of records seq_min..seq_max: NdaFile.NdaData29 structures, main channel and aux channels
CREATE TABLE bts902_data_df_blob (nuid INT UNSIGNED, chl_id INT, test_id INT UNSIGNED, seq_min INT UNSIGNED,
    seq_max INT UNSIGNED, data MEDIUMBLOB, aux_data MEDIUMBLOB);

-- log records (NdaFile.NdaLog9 structures); log_time in ms since 1970-01-01
CREATE TABLE bts902_log (nuid INT UNSIGNED, chl_id INT, test_id INT UNSIGNED, log_time BIGINT UNSIGNED, data BLOB);

CREATE TABLE bts902_move (nuid INT UNSIGNED, chl_id INT, test_id INT UNSIGNED, move_index INT,
    from_nuid INT UNSIGNED, from_unit_id INT, from_chl_id INT, from_test_id INT UNSIGNED);
