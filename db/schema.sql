-- 网站的表（PostgreSQL 替身上建立；类型取最简单的）
create table g_config (c_id serial primary key, c_task int default 0);
create table g_makehtml (m_id serial primary key, m_name text, m_template text, m_makeUrl text, m_table text, m_where text, m_classid int default 0);
create table g_p_class (p_id serial primary key, p_name text, p_classid int default 0);
create table g_company (c_id serial primary key, c_name text, c_code text, c_openid text, c_des text, c_classid int, c_add text, c_hot int default 0, c_visited int default 0, c_codeimg text);
create table g_article (a_id serial primary key, a_title text, a_code text, a_link text, a_content text, a_hot int default 0);
create table g_subject (s_id serial primary key, s_name text, s_des text);
create table g_article_subject (a_id serial primary key, s_id int, a_title text, a_code text, a_link text, a_content text, a_hot int default 0);
create table g_base (b_id serial primary key, b_title text, b_content text);
create table g_table (t_id serial primary key, t_tablename text, t_name text, t_template text);
create table g_model (m_id serial primary key, m_table text, m_name text, m_field text, m_type text);
create table g_limit (l_id serial primary key, l_admin text, l_right text, l_table text);
