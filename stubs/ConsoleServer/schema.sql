-- Stand-in for the build-management console's database: the bf_* tables with the columns that
-- WelneNex.API reads (see shared/reference/server-protocol.md). Booleans are 0/1 integers.
CREATE TABLE bf_levels (bf_level INTEGER PRIMARY KEY AUTOINCREMENT, bf_name TEXT DEFAULT '', bf_def INTEGER DEFAULT 0, bf_dn TEXT DEFAULT '');
CREATE TABLE bf_users (bf_userid INTEGER PRIMARY KEY AUTOINCREMENT, bf_login TEXT DEFAULT '', bf_email TEXT DEFAULT '', bf_name TEXT DEFAULT '',
  bf_maxbuilds INTEGER DEFAULT 0, bf_tzone TEXT DEFAULT '', bf_level INTEGER DEFAULT 0, bf_pexpire INTEGER DEFAULT 0, bf_pwexpired INTEGER DEFAULT 0,
  bf_datefmt TEXT DEFAULT '', bf_priority INTEGER DEFAULT 0, bf_lang TEXT DEFAULT '', bf_password TEXT DEFAULT '');
CREATE TABLE bf_access (bf_userid INTEGER DEFAULT 0, bf_level INTEGER DEFAULT 0);
CREATE TABLE bf_groups (bf_name TEXT DEFAULT '', bf_userid INTEGER DEFAULT 0, bf_email TEXT DEFAULT '');
CREATE TABLE bf_projects (bf_pid INTEGER PRIMARY KEY AUTOINCREMENT, bf_description TEXT DEFAULT '', bf_tag TEXT DEFAULT '', bf_active INTEGER DEFAULT 1,
  bf_maxthread INTEGER DEFAULT 0, bf_exclusive INTEGER DEFAULT 0, bf_sticky INTEGER DEFAULT 0, bf_level INTEGER DEFAULT 0, bf_class TEXT DEFAULT '',
  bf_platform TEXT DEFAULT '', bf_eid INTEGER DEFAULT 0, bf_snotify TEXT DEFAULT 'None', bf_pnotify TEXT DEFAULT 'None', bf_fnotify TEXT DEFAULT 'None',
  bf_tagsync INTEGER DEFAULT 0);
CREATE TABLE bf_steps (bf_uid TEXT DEFAULT '', bf_pid INTEGER DEFAULT 0, bf_sid INTEGER DEFAULT 0, bf_description TEXT DEFAULT '', bf_dir TEXT DEFAULT '',
  bf_absolute INTEGER DEFAULT 0, bf_timeout INTEGER DEFAULT 0, bf_dist INTEGER DEFAULT 0, bf_command TEXT DEFAULT '', bf_nchange TEXT DEFAULT 'N',
  bf_active INTEGER DEFAULT 1, bf_eid INTEGER DEFAULT 0, bf_did INTEGER DEFAULT 0, bf_cid INTEGER DEFAULT 0, bf_pnotify TEXT DEFAULT 'None',
  bf_fnotify TEXT DEFAULT 'None', bf_resource TEXT DEFAULT '', bf_level INTEGER DEFAULT 0, bf_inline TEXT DEFAULT '', bf_pcid INTEGER DEFAULT 0,
  bf_fcid INTEGER DEFAULT 0, bf_onfail TEXT DEFAULT 'H', bf_canbg TEXT DEFAULT 'N');
CREATE TABLE bf_builds (bf_bid INTEGER PRIMARY KEY AUTOINCREMENT, bf_can TEXT DEFAULT 'N', bf_pid INTEGER DEFAULT 0, bf_start INTEGER DEFAULT 0,
  bf_state TEXT DEFAULT 'W', bf_resource TEXT DEFAULT '', bf_tag TEXT DEFAULT '', bf_userid INTEGER DEFAULT 0, bf_level INTEGER DEFAULT 0,
  bf_result TEXT DEFAULT '', bf_duration INTEGER DEFAULT 0, bf_stage TEXT DEFAULT '', bf_class TEXT DEFAULT '', bf_process TEXT DEFAULT 'B',
  bf_size TEXT DEFAULT '', bf_fired INTEGER DEFAULT 0, bf_env TEXT DEFAULT '');
CREATE TABLE bf_results (bf_bid INTEGER DEFAULT 0, bf_uid TEXT DEFAULT '', bf_lid TEXT DEFAULT '', bf_spid INTEGER DEFAULT 0, bf_ssid INTEGER DEFAULT 0,
  bf_sid INTEGER DEFAULT 0, bf_start INTEGER DEFAULT 0, bf_duration INTEGER DEFAULT 0, bf_result TEXT DEFAULT 'Q', bf_description TEXT DEFAULT '',
  bf_dir TEXT DEFAULT '', bf_caller INTEGER DEFAULT 0, bf_eid INTEGER DEFAULT 0, bf_did INTEGER DEFAULT 0, bf_cid INTEGER DEFAULT 0,
  bf_command TEXT DEFAULT '', bf_pnotify TEXT DEFAULT 'None', bf_fnotify TEXT DEFAULT 'None', bf_onfail TEXT DEFAULT 'H', bf_resource TEXT DEFAULT '',
  bf_canbg TEXT DEFAULT 'N', bf_absolute INTEGER DEFAULT 0, bf_timeout INTEGER DEFAULT 0, bf_dist INTEGER DEFAULT 0, bf_nchange TEXT DEFAULT 'N',
  bf_owner INTEGER DEFAULT 0, bf_pcid INTEGER DEFAULT 0, bf_fcid INTEGER DEFAULT 0);
CREATE TABLE bf_logs (bf_lid INTEGER PRIMARY KEY AUTOINCREMENT, bf_bid INTEGER DEFAULT 0, bf_sid INTEGER DEFAULT 0, bf_uid TEXT DEFAULT '',
  bf_type TEXT DEFAULT 'STEP', bf_stamp INTEGER DEFAULT 0, bf_message TEXT DEFAULT '');
CREATE TABLE bf_classes (bf_name TEXT DEFAULT '', bf_level INTEGER DEFAULT 0, bf_pid INTEGER DEFAULT 0, bf_archive_days INTEGER DEFAULT 0,
  bf_purge_days INTEGER DEFAULT 0, bf_archive_server TEXT DEFAULT 'AnyBuild', bf_precious TEXT DEFAULT 'E', bf_delchanges INTEGER DEFAULT 0);
CREATE TABLE bf_env (bf_bid INTEGER DEFAULT 0, bf_eid INTEGER DEFAULT 0, bf_param TEXT DEFAULT '', bf_value TEXT DEFAULT '', bf_action TEXT DEFAULT 'S',
  bf_mode TEXT DEFAULT 'N', bf_level INTEGER DEFAULT 0);
CREATE TABLE bf_filters (bf_did INTEGER DEFAULT 0, bf_pattern TEXT DEFAULT '', bf_fid INTEGER DEFAULT 0);
CREATE TABLE bf_interfaces (bf_link TEXT DEFAULT '', bf_mode TEXT DEFAULT 'S', bf_template TEXT DEFAULT '', bf_interface TEXT DEFAULT '');
CREATE TABLE bf_data (bf_pid INTEGER DEFAULT 0, bf_register TEXT DEFAULT '', bf_data TEXT DEFAULT '');
CREATE TABLE bf_cron (bf_cid INTEGER PRIMARY KEY AUTOINCREMENT, bf_description TEXT DEFAULT '', bf_env TEXT DEFAULT '', bf_active INTEGER DEFAULT 1,
  bf_minute TEXT DEFAULT '*', bf_hour TEXT DEFAULT '*', bf_dom TEXT DEFAULT '*', bf_month TEXT DEFAULT '*', bf_dow TEXT DEFAULT '*',
  bf_nextrun INTEGER DEFAULT 0, bf_pid INTEGER DEFAULT 0, bf_owner INTEGER DEFAULT 0, bf_eid INTEGER DEFAULT 0, bf_server TEXT DEFAULT '',
  bf_class TEXT DEFAULT '');
CREATE TABLE bf_servers (bf_name TEXT DEFAULT '', bf_platform TEXT DEFAULT '', bf_host TEXT DEFAULT '', bf_path TEXT DEFAULT '',
  bf_minfree INTEGER DEFAULT 0, bf_count INTEGER DEFAULT 0, bf_jobs INTEGER DEFAULT 0, bf_publish TEXT DEFAULT 'none', bf_username TEXT DEFAULT '',
  bf_active INTEGER DEFAULT 1, bf_level INTEGER DEFAULT 0, bf_eid INTEGER DEFAULT 0, bf_password TEXT DEFAULT '');
CREATE TABLE bf_tags (bf_tid INTEGER PRIMARY KEY AUTOINCREMENT, bf_pid INTEGER DEFAULT 0, bf_name TEXT DEFAULT '', bf_value INTEGER DEFAULT 0,
  bf_parent INTEGER DEFAULT 0, bf_autoinc INTEGER DEFAULT 0);
