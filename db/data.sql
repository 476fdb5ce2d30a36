-- 示例数据
insert into g_config (c_task) values (1);
insert into g_p_class (p_id, p_name, p_classid) values (1, '科技', 0), (2, '生活', 0), (3, '互联网', 1), (4, '数码', 1), (5, '美食', 2);
insert into g_company (c_name, c_code, c_openid, c_des, c_classid, c_add, c_hot, c_visited, c_codeimg) values
 ('晨光科技', 'chenguang_tech', 'oC001', '科技资讯每日更新', 1, '北京市海淀区', 1, 10, '/UploadFiles/sample.png'),
 ('云端互联', 'yunduan_net', 'oC002', '互联网行业观察', 3, '上海市浦东新区', 0, 5, '/UploadFiles/sample.png'),
 ('数码前沿', 'shuma_qianyan', 'oC003', '数码产品评测', 4, '深圳市南山区', 1, 0, '/UploadFiles/sample.png'),
 ('美食日记', 'meishi_riji', 'oC004', '家常菜和美食故事', 5, '广州市天河区', 0, 2, '/UploadFiles/sample.png'),
 ('生活小站', 'shenghuo_zhan', null, '没有公众号的生活网站', 2, '北京市朝阳区', 0, 0, null),
 ('科技早报', 'keji_zaobao', 'oC006', '每天早上的科技新闻', 1, '杭州市西湖区', 0, 3, '/UploadFiles/sample.png'),
 ('互联科技', 'hulian_keji', 'oC007', '互联网产品和技术', 3, '上海市徐汇区', 1, 1, '/UploadFiles/sample.png');
insert into g_article (a_title, a_code, a_link, a_content, a_hot) values
 ('人工智能的新进展', 'oC001', '', '本地文章：人工智能的新进展正文。', 1),
 ('云计算入门', 'oC002', 'http://127.0.0.1:8090/mp/cloud', '', 0),
 ('手机评测：轻薄与续航', 'oC003', '', '本地文章：手机评测正文。', 1),
 ('红烧肉的做法', 'oC004', 'http://127.0.0.1:8090/mp/hongshaorou', '', 0),
 ('科技周报第一期', 'oC001', '', '本地文章：科技周报正文。', 0);
insert into g_subject (s_name, s_des) values ('科技专题', '科技相关文章'), ('美食专题', '美食相关文章'), ('生活专题', '生活相关文章');
insert into g_article_subject (s_id, a_title, a_code, a_link, a_content, a_hot) values
 (1, '专题：人工智能十问', 'oC001', '', '专题文章正文一', 1),
 (1, '专题：云上的未来', 'oC002', '', '专题文章正文二', 0),
 (1, '专题：数码生活', 'oC003', '', '专题文章正文三', 0),
 (2, '专题：家常菜谱', 'oC004', '', '专题文章正文四', 1);
insert into g_base (b_title, b_content) values ('关于我们', '本站收录微信公众号和文章。'), ('联系方式', '邮箱：contact@portal.example');
insert into g_makehtml (m_id, m_name, m_template, m_makeUrl, m_table, m_where, m_classid) values
 (1, '首页', 'template/index.html', 'html/index.html', '', '', 3),
 (2, '文章页', 'template/news.html', 'html/news/@a_id.html', 'g_article', 'where a_link=''''', 0),
 (3, '公司页', 'template/detail.html', 'html/company/@.html', 'g_company', 'where c_openid is not null', 0);
insert into g_table (t_tablename, t_name, t_template) values ('g_article', '文章', 'g_article'), ('g_company', '公司', 'g_company'), ('g_base', '基本信息', 'g_base');
insert into g_model (m_table, m_name, m_field, m_type) values
 ('g_article', '标题', 'a_title', 'text'), ('g_article', '内容', 'a_content', 'text'), ('g_article', '链接', 'a_link', 'text'),
 ('g_company', '名称', 'c_name', 'text'), ('g_company', '地址', 'c_add', 'text');
insert into g_limit (l_admin, l_right, l_table) values
 ('admin', '1', 'g_base'), ('admin', '1', 'g_article'), ('admin', '1', 'g_article_subject'), ('admin', '1', 'g_company'), ('admin', '1', 'g_company_1'), ('admin', '1', 'g_company_2'), ('editor', '1', 'g_article');
select setval('g_p_class_p_id_seq', 5); select setval('g_makehtml_m_id_seq', 3);
