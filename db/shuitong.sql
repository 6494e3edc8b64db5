-- 数据库结构: the build runs this script (then the other db/*.sql) into db/shuitong.db beside the exe.
create table cst_clientversion(versionno TEXT);
create table cst_user(id TEXT primary key, login_name TEXT, login_pwd TEXT, token TEXT);
create table cst_corp(id TEXT primary key, unitcode TEXT, unitname TEXT, industry TEXT,
  is_small_company TINYINT default 0, is_high_technology TINYINT default 0, is_software_corp TINYINT default 0,
  certificationtime TEXT, firstprofityear INTEGER, dr TINYINT default 0);
create table cst_taxtab(id TEXT primary key, corp_id TEXT, import_year INTEGER, tab_code TEXT, tab_name TEXT,
  taxorder INTEGER, compute_index INTEGER, taxtabfile TEXT, versionno TEXT, dr TINYINT default 0);
create table cst_taxtab_structs(id TEXT primary key, tab_code TEXT, tab_name TEXT, taxorder INTEGER,
  compute_index INTEGER, dr TINYINT default 0);
create table cst_taxtab_structs_cell(id TEXT primary key, tab_name TEXT, row TINYINT, column TINYINT,
  formula TEXT, dr TINYINT default 0);
create table cst_uiformula(id TEXT primary key, formula TEXT, errmsg TEXT, enabled INTEGER default 1,
  dr TINYINT default 0);
create table cst_riskreport(id TEXT primary key, serverid TEXT, corp_id TEXT, import_year INTEGER,
  riskversion TEXT, tab_code TEXT, tab_name TEXT, riskitem TEXT, riskformula TEXT, riskresult TEXT,
  riskdesc TEXT, dealsuggestion TEXT, policy TEXT, checktype INTEGER, dealstatus INTEGER, dealdesc TEXT,
  isrecordprompt INTEGER, dr TINYINT default 0);
create table cst_subject_accrual(id TEXT primary key, corp_id TEXT, import_year INTEGER, subject_code TEXT,
  subject_name TEXT, subject_amount REAL, subject_leval INTEGER, order_number INTEGER, p_id TEXT,
  is_child INTEGER, dr TINYINT default 0);
create table cst_subject_project_constrast(id TEXT primary key, corp_id TEXT, import_year INTEGER,
  subject_code TEXT, project_code TEXT, dr TINYINT default 0);
create table cst_tax_project(id TEXT primary key, project_code TEXT, project_name TEXT, dr TINYINT default 0);
create table cst_project_amount(id TEXT primary key, corp_id TEXT, import_year INTEGER, project_code TEXT,
  adjustedaccrual REAL, dr TINYINT default 0);
create table cst_asset_detail(id TEXT primary key, asset_number TEXT, asset_type_name TEXT,
  asset_property TEXT, dr TINYINT default 0);
create table cst_asset_detail_accrual(id TEXT primary key, corp_id TEXT, import_year INTEGER, asset_id TEXT,
  ori_value REAL, deprociation_expense REAL, total_expense REAL, dr TINYINT default 0);
create table cst_financetab(id TEXT primary key, corp_id TEXT, import_year INTEGER, balancesheetsfile TEXT,
  incomestatementfile TEXT, dr TINYINT default 0);
create table cst_reporttbhistory(id TEXT primary key, corp_id TEXT, hsqjnd INTEGER, tbrq TEXT, gsmc TEXT,
  nsrsbh TEXT, reportname TEXT, reportcode TEXT, tbts TEXT, ts TEXT, reprotstatus TEXT, content TEXT,
  dr TINYINT default 0);
insert into cst_clientversion(versionno) values('1.0');
