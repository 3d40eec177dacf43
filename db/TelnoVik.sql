-- TelnoVik: the tables the DAL of TelnoVik.Framework reads and writes, and the paging procedure sp_yxpage.
create table sys_dept (
	ID int identity(1,1) primary key,
	dept_pid nvarchar(20),
	dept_id nvarchar(20) not null,
	dept_name nvarchar(30),
	short_name nvarchar(10),
	tel nvarchar(20),
	fax nvarchar(20),
	email nvarchar(20),
	address nvarchar(200),
	dept_type tinyint,
	manager nvarchar(20),
	remark nvarchar(200),
	latest_date smalldatetime,
	latest_time smalldatetime,
	latest_user_id nvarchar(20),
	latest_dept_id nvarchar(20),
	create_time smalldatetime,
	create_user_id nvarchar(20),
	sort_id int
)
go
create table sys_menu (
	ID int identity(1,1) primary key,
	menu_pid nvarchar(20),
	menu_id nvarchar(20) not null,
	menu_name nvarchar(50),
	menu_url nvarchar(200),
	sort_id int,
	enabled int not null default 0
)
go
create table sys_role (
	ID int identity(1,1) primary key,
	role_id nvarchar(20) not null,
	role_name nvarchar(50),
	role_exp nvarchar(200)
)
go
create table sys_role_permission (
	ID int identity(1,1) primary key,
	role_id nvarchar(20) not null,
	menu_id nvarchar(20) not null,
	operate_grade nvarchar(20) default '',
	share_grade int not null default 0,
	latest_date smalldatetime,
	latest_time smalldatetime,
	latest_user_id nvarchar(20),
	latest_dept_id nvarchar(20),
	create_time smalldatetime,
	create_user_id nvarchar(20)
)
go
create table sys_role_permission_temp (
	role_id nvarchar(20),
	menu_id nvarchar(20),
	operate_grade nvarchar(20),
	share_grade int
)
go
create table sys_log (
	ID int identity(1,1) primary key,
	event_type nvarchar(20),
	event_exp nvarchar(200),
	event_value nvarchar(200),
	latest_time smalldatetime,
	latest_user_name nvarchar(20),
	latest_dept_name nvarchar(30),
	role_name nvarchar(50),
	event_ip nvarchar(50)
)
go
create table basic_units (
	ID int identity(1,1) primary key,
	unit_id nvarchar(10) not null,
	unit_name nvarchar(10),
	latest_time smalldatetime,
	latest_user_id nvarchar(20),
	latest_dept_id nvarchar(20),
	create_time smalldatetime,
	create_user_id nvarchar(20)
)
go
create table basic_companyInfo (
	ID int identity(1,1) primary key,
	company_id nvarchar(20) not null,
	company_name nvarchar(50),
	short_name nvarchar(10),
	waiwen_name nvarchar(50),
	company_nature nvarchar(10),
	tel1 nvarchar(20),
	tel2 nvarchar(20),
	tel3 nvarchar(20),
	tel4 nvarchar(20),
	fax nvarchar(20),
	email nvarchar(20),
	currency nvarchar(10),
	logo image,
	website nvarchar(100),
	post nvarchar(10),
	address nvarchar(200),
	location nvarchar(50),
	business_scope nvarchar(200),
	legal_daibiao nvarchar(20),
	legal_tel nvarchar(20),
	charger nvarchar(20),
	charger_tel nvarchar(20),
	bank nvarchar(50),
	bank_account nvarchar(50),
	tax nvarchar(50),
	remark nvarchar(200),
	modify_time datetime,
	create_time datetime
)
go
-- 分页：@SQL 的第 @CurPage 页（从 1 起，每页 @PageRows 行，按 @OrderBy 排序），@TotalRecorder 返回总行数
create procedure sp_yxpage
	@SQL nvarchar(4000),
	@OrderBy nvarchar(200),
	@CurPage int,
	@PageRows int,
	@TotalRecorder int output
as
begin
	set nocount on
	declare @s nvarchar(4000)
	set @s = N'select @total=count(1) from (' + @SQL + N') t'
	exec sp_executesql @s, N'@total int output', @TotalRecorder output
	set @s = N'select * from (select row_number() over(order by ' + @OrderBy + N') yx_rownum, * from (' + @SQL + N') t) p'
		+ N' where yx_rownum between ' + cast((@CurPage - 1) * @PageRows + 1 as nvarchar(20))
		+ N' and ' + cast(@CurPage * @PageRows as nvarchar(20)) + N' order by yx_rownum'
	exec (@s)
end
go
