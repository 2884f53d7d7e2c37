-- Tables that LorsaTor.DAL writes and reads; names are case-sensitive on Linux.
CREATE TABLE IF NOT EXISTS data_elec (
    devcode VARCHAR(20) NOT NULL,
    voltage1 FLOAT, voltage2 FLOAT, voltage3 FLOAT, voltage4 FLOAT,
    electricity1 FLOAT, electricity2 FLOAT, electricity3 FLOAT, electricity4 FLOAT,
    electricity5 FLOAT, electricity6 FLOAT, electricity7 FLOAT, electricity8 FLOAT,
    electricity9 FLOAT, electricity10 FLOAT, electricity11 FLOAT, electricity12 FLOAT,
    temperature FLOAT,
    humidity FLOAT,
    windspeed FLOAT,
    uptime DATETIME
);

CREATE TABLE IF NOT EXISTS alarm_elec (
    devcode VARCHAR(20) NOT NULL,
    alarm VARCHAR(255)
);

-- selectConfig reads by position: 0 id, 1 devcode, 2 ip, 3 port, 4 interval; status '0' is pending.
CREATE TABLE IF NOT EXISTS config_elec (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    devcode VARCHAR(20) NOT NULL,
    ip VARCHAR(64),
    port SMALLINT UNSIGNED,
    `interval` SMALLINT UNSIGNED,
    status CHAR(1) NOT NULL DEFAULT '0'
);

CREATE TABLE IF NOT EXISTS BRCJ_DATA (
    DBID INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DEVCODE VARCHAR(255) NOT NULL,
    LOGTIME DATETIME,
    CELL VARCHAR(255),
    SEDIMENTATION FLOAT,
    TEMPERATURE FLOAT,
    UPTIME DATETIME
);

CREATE TABLE IF NOT EXISTS BRCJ_ALARM (
    DBID INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DEVCODE VARCHAR(255) NOT NULL,
    LOGTIME DATETIME,
    MESSAGE VARCHAR(255)
);
