-- JalleVio database (SQL Server, T-SQL): the tables and columns the code reads and writes.
-- Keys are computed by the code (sequencias, CSequencias): no IDENTITY. Loaded by stubs/SqlServer.

-- ASP.NET membership and roles (aspnet_regsql columns, plus the program's own columns)
CREATE TABLE aspnet_SchemaVersions (Feature nvarchar(128) NOT NULL, CompatibleSchemaVersion nvarchar(128) NOT NULL, IsCurrentVersion bit NOT NULL,
  PRIMARY KEY (Feature, CompatibleSchemaVersion));
CREATE TABLE aspnet_Applications (ApplicationName nvarchar(256) NOT NULL, LoweredApplicationName nvarchar(256) NOT NULL,
  ApplicationId uniqueidentifier NOT NULL PRIMARY KEY, Description nvarchar(256));
CREATE TABLE aspnet_Users (ApplicationId uniqueidentifier NOT NULL, UserId uniqueidentifier NOT NULL PRIMARY KEY, UserName nvarchar(256) NOT NULL,
  LoweredUserName nvarchar(256) NOT NULL, MobileAlias nvarchar(16), IsAnonymous bit NOT NULL DEFAULT 0, LastActivityDate datetime NOT NULL,
  nome varchar(256), altera_senha char(1), senha nvarchar(128));
CREATE TABLE aspnet_Membership (ApplicationId uniqueidentifier NOT NULL, UserId uniqueidentifier NOT NULL PRIMARY KEY, Password nvarchar(128) NOT NULL,
  PasswordFormat int NOT NULL DEFAULT 0, PasswordSalt nvarchar(128) NOT NULL, MobilePIN nvarchar(16), Email nvarchar(256), LoweredEmail nvarchar(256),
  PasswordQuestion nvarchar(256), PasswordAnswer nvarchar(128), IsApproved bit NOT NULL, IsLockedOut bit NOT NULL, CreateDate datetime NOT NULL,
  LastLoginDate datetime NOT NULL, LastPasswordChangedDate datetime NOT NULL, LastLockoutDate datetime NOT NULL,
  FailedPasswordAttemptCount int NOT NULL, FailedPasswordAttemptWindowStart datetime NOT NULL,
  FailedPasswordAnswerAttemptCount int NOT NULL, FailedPasswordAnswerAttemptWindowStart datetime NOT NULL, Comment ntext);
-- grupo: grupos.grupo of the role; NULL for roles made through the provider
CREATE TABLE aspnet_Roles (ApplicationId uniqueidentifier NOT NULL, RoleId uniqueidentifier NOT NULL PRIMARY KEY, RoleName nvarchar(256) NOT NULL,
  LoweredRoleName nvarchar(256) NOT NULL, Description nvarchar(256), grupo int);
CREATE TABLE aspnet_UsersInRoles (UserId uniqueidentifier NOT NULL, RoleId uniqueidentifier NOT NULL, PRIMARY KEY (UserId, RoleId));

-- Users, groups, menu and rights, settings
-- nome: login in upper case; senha, penultima, antepenultima: cTelveTro.Cript(password, true, 100)
CREATE TABLE usuarios (nome varchar(256) PRIMARY KEY, grupo int, e_mail varchar(100), nome_completo varchar(100),
  situacao char(1), dias_renovar_senha int, tipo_acesso char(1), usuario_acao char(1), usuario_pendencia char(1), trocar_senha int,
  horario_inicio varchar(5), horario_fim varchar(5), dias_de_acesso char(1), insucessos_login int, prefixo_rede varchar(15),
  lista_ip varchar(500), produtor int, cliente int, grupo_cliente varchar(3), lista_macaddress varchar(500), data_criacao datetime,
  data_alt_senha datetime, senha nvarchar(30), penultima nvarchar(30), antepenultima nvarchar(30), ultimo_acesso datetime, data_aviso_wb datetime);
CREATE TABLE grupos (grupo int PRIMARY KEY, descricao varchar(256), todos_filial char(1), todos_corretor char(1),
  todos_grupo_produtor char(1), acessa_cliente_filial char(1), comissao_corretor char(1), pagto_tipo_prod char(1),
  critica_dias_vig_apol char(1), pode_exportar_dados char(1), todos_grupo_ramo char(1), altera_comiss_corr_dt_efetiva char(1),
  altera_comiss_prod_dt_efetiva char(1), filial int, corretor int, grupo_produtor int, grupo_ramo int);
-- column order of grupos_filiais, grupos_corretores, acessos_opcoes, clientes_seq_livres and login_usuarios_whatsapp:
-- fixed by the code's INSERTs without a column list
CREATE TABLE grupos_filiais (filial int, grupo int);
CREATE TABLE grupos_corretores (corretor int, grupo int);
-- cod_menu: the parent's code followed by two digits; sequencia NULL hides a row
CREATE TABLE arvore_menu (sistema int, cod_menu varchar(20), cod_pai varchar(20), descricao varchar(100),
  page_aspx varchar(100), sequencia int, permite_consulta char(1), PRIMARY KEY (sistema, cod_menu));
CREATE TABLE acessos_grupos (sistema int, grupo int, cod_menu varchar(20), tipo_acesso char(1),
  PRIMARY KEY (sistema, grupo, cod_menu));
CREATE TABLE opcoes (codigo_sistema int, op_cod varchar(20), op_nome varchar(100), op_tela char(1), op_tipo varchar(2));
CREATE TABLE acessos_opcoes (codigo_sistema int, op_cod varchar(20), grupo int, ao_tipo_acesso char(1));
-- one row
CREATE TABLE controles (razao_social varchar(100), fantasia varchar(60), cnpj_cpf varchar(18), logradouro varchar(100), bairro varchar(60),
  cidade varchar(60), uf char(2), cep varchar(9), telefone varchar(30), fax varchar(30), e_mail varchar(100), url varchar(100),
  codigo_ediweb varchar(200), logo varchar(100), logo_mdi varchar(100), logo_assinatura varchar(100), path_bkp_img_mala varchar(255),
  dt_versao datetime, num_versao varchar(10), ip_ftp_tex varchar(100), usuario_ftp_tex varchar(60), senha_ftp_tex nvarchar(60),
  e_mail_dba varchar(200), e_mail_fale_conosco varchar(200), host_smtp varchar(100), login_smtp varchar(100), senha_smtp nvarchar(60),
  porta_smtp varchar(5), status_import_teleport char(1), status_import_propostas char(1), atualiza_cliente_imp_apolice char(1),
  enviar_sms char(1), enviar_whatsapp char(1), permite_duplicar_chassi char(1), mala_para_todos_emails varchar(200),
  tipo_imp_corfil_proposta char(1), token_whatsapp varchar(255), from_whatsapp varchar(30), smssinch_usuario varchar(100),
  smssinch_token varchar(255), myseg_authorization_key varchar(255), default_dt_producao char(1), default_dt_atraso_emissao char(1),
  dias_atraso_emissao int, dashb_default_inicial char(1), dashb_tempo_slide int, dashb_mostra_ranking char(1),
  dashb_mostra_pend_emissao char(1), imp_arquivos_apagar_dias int, imp_arquivos_data_antiga_dias int, data_atualizacao_inativo datetime);
CREATE TABLE sequencias (sequencia varchar(50) PRIMARY KEY, seq_val_inicial int, seq_val_sequencia int, seq_val_incremento int);
CREATE TABLE clientes_seq_livres (csl_seq int PRIMARY KEY, csl_chave_aleatoria varchar(50));
CREATE TABLE login_usuarios_whatsapp (usuario varchar(256) PRIMARY KEY, id varchar(10));
CREATE TABLE mala_aniversario (mala_codigo int PRIMARY KEY, mala_assunto_email varchar(200), mala_status_cli varchar(50),
  mala_caminho_doc varchar(255), mala_tipo_pessoa varchar(2), mala_envio char(1), mala_dias_antec int, mala_enviar_sms char(1),
  mala_texto_sms varchar(500), mala_ultimo_envio datetime, mala_total_envio int, mala_ultimo_envio_sms datetime, mala_total_envio_sms int);
CREATE TABLE mala_emissao (mala_codigo int PRIMARY KEY, mala_dias_apos int, mala_assunto_email varchar(200), mala_caminho_doc varchar(255),
  mala_envio char(1), mala_enviar_sms char(1), mala_texto_sms varchar(500), mala_ultimo_envio datetime, mala_total_envio int,
  mala_ultimo_envio_sms datetime, mala_total_envio_sms int);
CREATE TABLE mala_venccnh (mala_codigo int PRIMARY KEY, mala_assunto_email varchar(200), mala_status_cli varchar(50),
  mala_caminho_doc varchar(255), mala_envio char(1), mala_dias_antec int, mala_enviar_sms char(1), mala_texto_sms varchar(500),
  mala_ultimo_envio datetime, mala_total_envio int, mala_ultimo_envio_sms datetime, mala_total_envio_sms int);
CREATE TABLE mala_renovacao (mala_codigo int PRIMARY KEY, mala_assunto_email varchar(200), mala_caminho_doc varchar(255),
  mala_envio char(1), mala_dias_antec int, mala_enviar_sms char(1), mala_texto_sms varchar(500), mala_ultimo_envio datetime,
  mala_total_envio int, mala_ultimo_envio_sms datetime, mala_total_envio_sms int);
CREATE TABLE mala_vencparcelas (mala_codigo int PRIMARY KEY, mala_assunto_email varchar(200), mala_caminho_doc varchar(255),
  mala_envio char(1), mala_dias_antec int, mala_enviar_sms char(1), mala_texto_sms varchar(500), mala_ultimo_envio datetime,
  mala_total_envio int, mala_ultimo_envio_sms datetime, mala_total_envio_sms int);

-- Clients
CREATE TABLE clientes (cliente int PRIMARY KEY, cli_codigo varchar(10), cli_nome varchar(100), cli_enviar_sms char(1),
  clfcli_seq int, cli_tipo char(1), cli_fantasia varchar(30), grupo_cliente varchar(3), corretor int,
  cli_status char(1), cli_tipo_ender_mala_direta char(1), cli_fis_cpf varchar(14), cli_fis_sexo char(1), cli_fis_estado_civil char(1),
  cli_fis_empresa_trabalha varchar(60), profissao varchar(10), cli_fis_num_habilit varchar(20), cli_fis_dt_prim_habilit datetime,
  cli_fis_validade_habilit datetime, cli_fis_num_registro varchar(20), cli_fis_categoria_habilit varchar(5), cli_fis_rg_num varchar(20),
  cli_fis_rg_emissor varchar(10), cli_fis_rg_dt_emissao datetime, cli_fis_rg_uf char(2), cli_fis_contato varchar(60),
  cli_fis_num_filho int, cli_fis_num_dependente int, cli_fis_conjuge_nome varchar(100), cli_fis_conjuge_cpf varchar(14),
  cli_fis_conjuge_dt_nasc datetime, cli_fis_conjuge_sexo char(1), cli_fis_conjuge_diames_aniv varchar(5), cli_jur_cgc varchar(18),
  cli_jur_ramo_atuacao varchar(60), cli_jur_contato varchar(60), cli_dt_nascimento datetime, cli_diames_aniv varchar(5),
  cli_res_endereco varchar(100), cli_res_bairro varchar(60), cli_res_cidade varchar(60), cli_res_cep varchar(9), cli_res_uf char(2),
  cli_com_endereco varchar(100), cli_com_bairro varchar(60), cli_com_cidade varchar(60), cli_com_cep varchar(9), cli_com_uf char(2),
  cli_out_endereco varchar(100), cli_out_bairro varchar(60), cli_out_cidade varchar(60), cli_out_cep varchar(9), cli_out_uf char(2),
  cli_nome_endereco_1 varchar(30), cli_nome_endereco_2 varchar(30), cli_nome_endereco_3 varchar(30),
  cli_def_user_numeric1 numeric(15,2), cli_def_user_numeric2 numeric(15,2), cli_def_user_numeric3 numeric(15,2),
  cli_def_user_text1 varchar(100), cli_def_user_text2 varchar(100), cli_def_user_text3 varchar(100),
  cli_def_user_data1 datetime, cli_def_user_data2 datetime, cli_def_user_data3 datetime, cli_indicacao varchar(100),
  cli_chamado_por varchar(100), cli_litigio char(1), cli_especial char(1), cli_usu_criacao varchar(256),
  cli_dt_criacao datetime, cli_usu_edicao varchar(256), cli_dt_edicao datetime);
CREATE TABLE grupos_clientes (grupo_cliente varchar(3) PRIMARY KEY, grucli_descricao varchar(60));
CREATE TABLE classifclientes (clfcli_seq int PRIMARY KEY, clfcli_descricao varchar(60));
CREATE TABLE cliente_contatos (cliente int, forma_contato varchar(30), clicon_tel varchar(100), clicon_contato varchar(60));
CREATE TABLE cliente_observacoes (cliente int PRIMARY KEY, cliobs_obs text);
CREATE TABLE clientes_produtores (cliente int, produtor int);
CREATE TABLE bancos (banco int PRIMARY KEY, ban_descricao varchar(60));
CREATE TABLE clientes_bancos (cliente int, banco int, cliban_agencia varchar(10), cliban_cc varchar(20));
CREATE TABLE cli_agendamentos (cliente int, cliagen_data datetime, cliagen_motivo varchar(200));
CREATE TABLE tipos_acoes (ta_seq int PRIMARY KEY, ta_codigo varchar(10), ta_descricao varchar(60));
CREATE TABLE clientes_acoes (p_num_acao varchar(20) PRIMARY KEY, cliente int, ta_seq int, clia_dt_acao datetime,
  clia_dt_criacao datetime, clia_usu_acao varchar(256), clia_usu_criacao varchar(256), clia_titulo varchar(100), clia_status char(1));
CREATE TABLE clientes_acoes_interno (p_num_acao varchar(20), clia_seq int, int_usuario varchar(256), int_data datetime,
  int_obsinterno text);
CREATE TABLE tipos_documentos (tpdoc_seq int PRIMARY KEY, tpdoc_descricao varchar(60));
CREATE TABLE forma_envio (fe_seq int PRIMARY KEY, fe_descricao varchar(60));
CREATE TABLE protocolos (p_num_protocolo varchar(20) PRIMARY KEY, cliente int, p_usu_criacao varchar(256), p_tipo char(1),
  p_dt_protocolo datetime, p_dt_prev_chegada datetime, p_dt_recebimento datetime, tpdoc_seq int, fe_seq int);
CREATE TABLE auto_textos (autxt_codigo varchar(10) PRIMARY KEY, autxt_descricao varchar(100));
CREATE TABLE auto_texto_perguntas (autxtperg_sequencial int PRIMARY KEY, autxtperg_pergunta varchar(200));
CREATE TABLE autxt_clientes (cliente int, autxt_codigo varchar(10), autxtperg_sequencial int, autxtcli_resposta varchar(500));
CREATE TABLE profissoes (profissao varchar(10) PRIMARY KEY, pro_descricao varchar(60));
CREATE TABLE orgao_emissor_rg (oer_sigla varchar(10) PRIMARY KEY, oer_descricao varchar(60));
CREATE TABLE ufs (uf char(2) PRIMARY KEY, uf_descricao varchar(30));
CREATE TABLE documentos_clientes (cliente int, dc_descricao varchar(100), dc_caminho_imagem varchar(255), dc_obs varchar(500),
  dc_data_arquivamento datetime, dc_caminho_original varchar(255));
CREATE TABLE log_envio_sms (cliente int, les_cel_cliente varchar(20), les_data_envio datetime, les_texto_sms varchar(500),
  les_resposta_envio varchar(200), les_tipo_envio varchar(30), les_erro varchar(500));

-- Brokers, branches, producers, insurers, lines, coverages
CREATE TABLE corretores (corretor int PRIMARY KEY, cor_nome varchar(100), cor_codigo varchar(20), cor_fantasia varchar(20),
  cor_susep varchar(20), iss_perc numeric(9,4), ir_perc numeric(9,4), produtor int, cor_endereco varchar(100), cor_bairro varchar(60),
  cor_cidade varchar(60), cor_cep varchar(9), uf char(2), cor_telefone varchar(30), cor_fax varchar(30), cor_email varchar(100),
  cor_celular varchar(30), cor_dashboard char(1));
CREATE TABLE filiais (filial int PRIMARY KEY, fil_codigo varchar(10), fil_descricao varchar(60));
CREATE TABLE corretores_filiais (corretor int, filial int, corfil_codigo_ediweb varchar(20));
CREATE TABLE corretores_seguradoras (corretor int, seguradora int, corseg_cod_corretor varchar(20));
CREATE TABLE produtores (produtor int PRIMARY KEY, prod_nome varchar(100), prod_codigo varchar(20), prod_fantasia varchar(20),
  tipo_produtor int, prod_endereco varchar(100), prod_bairro varchar(60), grupo_produtor int, prod_cidade varchar(60),
  uf char(2), prod_tipo char(1), prod_cep varchar(9), produtor_pai int);
CREATE TABLE produtores_seguradoras (seguradora int, produtor int, prodseg_cod_produtor varchar(20), prodseg_ativo char(1));
CREATE TABLE grupos_produtores (grupo_produtor int PRIMARY KEY, grpprod_descricao varchar(60));
CREATE TABLE tipos_produtor (tipo_produtor int PRIMARY KEY, tprod_descricao varchar(60));
CREATE TABLE tipos_pendencia (tp_seq int PRIMARY KEY, tp_tipo_pendencia varchar(30), tp_descricao varchar(60));
-- seg_codigo: SUSEP code
CREATE TABLE seguradoras (seguradora int PRIMARY KEY, seg_codigo varchar(10), seg_nome varchar(100), seg_fantasia varchar(30),
  seg_caminho_proposta varchar(255), seg_caminho_apolice varchar(255), seg_caminho_comissao varchar(255), seg_corretor_proposta int,
  seg_filial_proposta int, seg_ws_login varchar(100), seg_ws_senha varchar(100), seg_importa_wb_automatico char(1),
  seg_service_key varchar(255), seg_difer_absoluto char(1));
CREATE TABLE grupos_ramos (grupo_ramo int PRIMARY KEY, gruram_descricao varchar(60));
CREATE TABLE ramos (ramo int PRIMARY KEY, ram_codigo varchar(5), ram_descricao varchar(60), ram_fantasia varchar(20),
  ram_elementar char(1), ram_perc_iof numeric(9,4), grupo_ramo int, template int);
CREATE TABLE sub_ramos (ramo int, sub_ramo varchar(5));
CREATE TABLE modalidades (ramo int, modalidade varchar(30), modal_descricao varchar(60));
CREATE TABLE coberturas (cobertura varchar(20), cob_sequencial int PRIMARY KEY, cob_descricao varchar(40), cob_tipo char(1));
CREATE TABLE ramos_coberturas (cob_sequencial int, ramo int, sub_ramo varchar(5), ramcob_default char(1),
  ramcob_beneficiario char(1), ramcob_permite_bonus char(1));

-- Policies and endorsements (apoe_num_proposta: yyyy + 'A' + 5 digits)
CREATE TABLE apolices_elem (apoe_num_proposta varchar(10) PRIMARY KEY, seq_indicador int, corretor int,
  apoe_num_apolice varchar(30), apoe_status char(1), seguradora int, ramo int, cliente int,
  apoe_premio_liquido_orig numeric(15,2), apoe_premio_total_orig numeric(15,2), apoe_desc_perc numeric(9,4),
  apoe_custo_apolice_orig numeric(15,2), apoe_adicfrac_valor_orig numeric(15,2), apoe_idx_adic_liq_endosso numeric(15,2),
  apoe_vigencia_desde datetime, apoe_vigencia_ate datetime, apoe_num_parcelas int, apoe_tipo_parcelas char(1), apoe_dt_envio_seg datetime,
  apoe_num_seg varchar(20), apoe_renovacao char(1), apoe_desc_altera_comissao char(1), apoe_forma_pagto varchar(30),
  apoe_prim_parc_antec char(1), apoe_perc_iof numeric(9,4), apoe_cancelada char(1), apoe_tipo_documento char(1), apoe_tipo_apolice char(1),
  apoe_renovacao_wb char(1), apoe_gera_fat_mensal char(1), apoe_dt_criacao datetime, apoe_usuario varchar(256), apoe_num_itens int,
  apoe_desconto_comissao numeric(9,4), apoe_end_cancelamento char(1), filial int, apoe_tipo_ender_mala_direta char(1),
  apoe_import_proposta char(1), apoe_obs text, apoe_prim_parc_antec_banco varchar(10), apoe_prim_parc_antec_agencia varchar(10),
  apoe_prim_parc_antec_cheque varchar(20), apoe_num_boleta varchar(30), apoe_data_boleta datetime, prod_renovador int,
  apoe_num_proposta_orig varchar(10), apoe_num_proposta_renov varchar(10), apoe_dt_efetivacao datetime, apoe_dt_emissao datetime,
  apoe_usuario_efetiva varchar(256), apoe_import_emissao char(1), apoe_import_documento char(1), apoe_compl_cliente varchar(100),
  apoe_forma_envio_seg varchar(30), apoe_dt_canc datetime, apoe_tipo_canc char(1));
CREATE TABLE apolice_elem_itens (apoe_num_proposta varchar(10), apoeit_sequencial int, apoeit_objeto_seguro varchar(200),
  apoeit_proprietario varchar(100), ramo int, modalidade varchar(30), apoeit_alienado char(1), apoeit_idx_is numeric(15,2),
  apoeit_idx_premio numeric(15,2), apoeit_idx_franquia numeric(15,2), apoeit_tipo char(1), apoeit_obs text, apoeit_cod_identificacao varchar(50),
  tpmod_sequencial int, PRIMARY KEY (apoe_num_proposta, apoeit_sequencial));
CREATE TABLE apolice_elem_parcelas (apoe_num_proposta varchar(10), apoepar_num_parcela int, apoepar_dt_vencimento datetime,
  apoepar_valor numeric(15,2), apoepar_premio_liq numeric(15,2), PRIMARY KEY (apoe_num_proposta, apoepar_num_parcela));
CREATE TABLE apolice_elem_interno (apoe_num_proposta varchar(10), apoe_seq int, int_usuario varchar(256), int_data datetime,
  int_obsinterno text, int_log_sistema char(1), PRIMARY KEY (apoe_num_proposta, apoe_seq));
CREATE TABLE apoeit_coberturas (apoe_num_proposta varchar(10), apoeit_sequencial int, apoeitcob_is numeric(15,2),
  cob_sequencial int, apoeitcob_premio numeric(15,2), apoeitcob_franquia numeric(15,2), apoeitcob_obs text,
  apoeitcob_bonus_perc numeric(9,4), apoeitcob_bonus_anos int, apoeitcob_excluida char(1), apoeitcob_perc_franquia numeric(9,4));
CREATE TABLE apoeit_complemento (apoe_num_proposta varchar(10), apoeit_sequencial int, apoeitcom_seguradora_ant varchar(60),
  apoeitcom_num_apolice_ant varchar(30), apoeitcom_vistoria char(1), apoeitcom_vistoria_data datetime, apoeitcom_dt_vencimento_ant datetime,
  apoeitcom_vistoria_num varchar(30), apoeitcom_vistoria_obs varchar(500));
CREATE TABLE apoe_premio_subramo (apoe_num_proposta varchar(10), ramo int, sub_ramo varchar(5), apoepremio_premio numeric(15,2));
CREATE TABLE tipo_mod_endosso (tpmod_sequencial int PRIMARY KEY, tpmod_descricao varchar(60));
-- vehicle data of an auto item (campo_00001 brand ... campo_00010 chassis, campo_00005 plate)
CREATE TABLE tpl_1 (apoe_num_proposta varchar(10), apoeit_sequencial int, campo_00001 varchar(10), campo_00002 varchar(10),
  campo_00003 varchar(30), campo_00004 int, campo_00005 varchar(10), campo_00006 varchar(4), campo_00007 varchar(4), campo_00008 varchar(10),
  campo_00009 varchar(20), campo_00010 varchar(30), campo_00011 varchar(10), campo_00012 varchar(10), campo_00013 varchar(3),
  campo_00014 varchar(20), campo_00015 varchar(20), campo_00016 varchar(20), campo_00017 varchar(30), PRIMARY KEY (apoe_num_proposta, apoeit_sequencial));
CREATE TABLE tabela_0001 (codigo varchar(10) PRIMARY KEY, descricao varchar(100), codigo_rel varchar(10));
CREATE TABLE tabela_0002 (codigo varchar(10) PRIMARY KEY, descricao varchar(100), codigo_rel varchar(10));
CREATE TABLE tabela_0003 (codigo varchar(10) PRIMARY KEY, descricao varchar(100), codigo_rel varchar(10));
CREATE TABLE tabela_0004 (codigo varchar(10) PRIMARY KEY, descricao varchar(100), codigo_rel varchar(10));
CREATE TABLE tabela_0005 (codigo varchar(10) PRIMARY KEY, descricao varchar(100), codigo_rel varchar(10));
CREATE TABLE documentos_apolices_elem (dae_seq int PRIMARY KEY, apoe_num_proposta varchar(10), dae_descricao varchar(100),
  dae_caminho_imagem varchar(255), dae_arq_extensao varchar(5), dae_obs varchar(500), dae_data_arquivamento datetime,
  dae_caminho_original varchar(255), dae_kit_apolice char(1));
CREATE TABLE sinistros_elem (sin_num_proposta varchar(10) PRIMARY KEY, apoe_num_proposta varchar(10), apoeit_sequencial int, sin_status char(1));
CREATE TABLE indenizacoes (sin_num_proposta varchar(10), cob_sequencial int, ind_valor numeric(15,2));

-- Commissions and postings
CREATE TABLE comiss_corretor (apoe_num_proposta varchar(10), corretor int, comcor_tipo_pagto char(1), comcor_incide_adic_frac char(1),
  comcor_corretor_principal char(1), comcor_antec_ate_parcelas int, comcor_obs_recebimento varchar(500), comcor_base_comis numeric(9,4),
  comcor_perc_custo_apolice numeric(9,4), comcor_tppg_custo_apolice char(1));
CREATE TABLE comiss_corretor_perc (apoe_num_proposta varchar(10), corretor int, ramo int, sub_ramo varchar(5),
  comcorperc_parcela_de int, comcorperc_parcela_ate int, comcorperc_perc_comissao numeric(9,4), vitalicio char(1));
CREATE TABLE comiss_corretor_pad (corretor int, seguradora int, ramo int, comcorp_tipo_pagto char(1),
  comcorp_perc_custo_apolice numeric(9,4), comcorp_tppg_custo_apolice char(1), comcorp_antec_ate_parcelas int);
CREATE TABLE comiss_corretor_perc_pad (corretor int, seguradora int, ramo int, sub_ramo varchar(5),
  comcorpercp_parcela_de int, comcorpercp_parcela_ate int, comcorpercp_perc_comissao numeric(9,4));
-- column order fixed by INSERT INTO comiss_produtor VALUES (12 values)
CREATE TABLE comiss_produtor (apoe_num_proposta varchar(10), produtor int, comprod_tipo_comissao char(1), comprod_tipo_pagto char(1),
  comprod_incide_adic_frac char(1), comprod_antec_ate_parcelas int, comprod_vinc_rec_corretora char(1), comprod_base_comis numeric(9,4),
  comprod_difer_absoluto char(1), comprod_desconta_prim_custoap char(1), comprod_lim_perc_corr numeric(9,4), comprod_valor_corretora char(1));
-- column order fixed by INSERT INTO comiss_produtor_perc VALUES (8 values)
CREATE TABLE comiss_produtor_perc (apoe_num_proposta varchar(10), produtor int, ramo int, sub_ramo varchar(5),
  comprodperc_parcela_de int, comprodperc_perc_comissao numeric(9,4), comprodperc_parcela_ate int, vitalicio char(1));
-- seguradora 0: row for every insurer
CREATE TABLE comiss_prod_pad (produtor int, seguradora int, ramo int, comprodp_tipo_comissao char(1),
  comprodp_tipo_pagto char(1), comprodp_incide_adic_frac char(1), comprodp_antec_ate_parcelas int, comprodp_vinc_rec_corretora char(1),
  comprodp_base_comis numeric(9,4), comprodp_difer_absoluto char(1), comprodp_lim_perc_corr numeric(9,4), comprodp_valor_corretora char(1));
CREATE TABLE comiss_prod_perc_pad (produtor int, seguradora int, ramo int, sub_ramo varchar(5),
  comprodpercp_parcela_de int, comprodpercp_perc_comissao numeric(9,4), comprodpercp_parcela_ate int, vitalicio char(1));
CREATE TABLE lancamentos (apoe_num_proposta varchar(10), corretor int, ramo int, sub_ramo varchar(5),
  apoepar_num_parcela int, tipo_lancamento char(1), lan_valor_recebido numeric(15,2), lan_valor_rec_dif numeric(15,2),
  lan_status char(1), lan_dif_status char(1), lan_controlar_dif char(1), lan_perc_comiss_recebido numeric(9,4));
CREATE TABLE lancamentos_outros (apoe_num_proposta varchar(10), corretor int, ramo int, sub_ramo varchar(5),
  tov_seq int, lan_parcela_contador int, tipo_lancamento char(1), cl_seq int, lan_valor_recebido numeric(15,2), lan_status char(1));
CREATE TABLE lancamentos_prod (apoe_num_proposta varchar(10), produtor int, ramo int, sub_ramo varchar(5),
  apoepar_num_parcela int, tipo_lancamento char(1), lanprod_valor_recebido numeric(15,2), lanprod_perc_comiss_recebido numeric(9,4),
  lanprod_status char(1), clp_num_bordero varchar(10));
CREATE TABLE cabec_lancamentos_prod (clp_num_bordero varchar(10) PRIMARY KEY, clp_dt_recebido datetime, clp_num_doc_cor varchar(30),
  clp_perc_desconto numeric(9,4), clp_limite_perc_prod numeric(9,4), clp_usuario varchar(256), clp_data_hora datetime, clp_obs text);
CREATE TABLE conta_corrente (cc_num varchar(10), cc_seq int PRIMARY KEY, tipo_lancamento_cc int, clp_num_bordero varchar(10),
  corretor int, produtor int, cc_debito_credito char(1), lancamento_original char(1), cc_valor numeric(15,2), apoe_num_proposta varchar(10), filial int);

-- Multicalculation (TEx) integration
CREATE TABLE apolices_tex (apoe_num_proposta varchar(10) PRIMARY KEY, apoe_id_cotacao_tex varchar(50), apoe_xml_tex nvarchar(max),
  apoe_integrado_auto char(1), apoe_data datetime, apoe_duracao int);
-- apoetni_xml is read with the xml type's value() method
CREATE TABLE apolices_tex_nao_importadas (apoe_id_cotacao_tex varchar(50) PRIMARY KEY, apoetni_data datetime, apoetni_status char(1),
  apoetni_tipo char(1), apoetni_num_tentativas int, apoetni_erro varchar(1000), apoetni_erro_tecnico varchar(max), apoetni_xml xml,
  apoetni_duracao int);
CREATE TABLE apolice_anexos_tex (apoe_num_proposta varchar(10), apoeat_nome varchar(255), apoeat_tipo varchar(30),
  apoeat_url_ftp varchar(500), apoeat_status_download char(1), apoeat_dt_download datetime);

-- Insurers' vehicle tables
CREATE TABLE porto_veiculo_marca (pvm_codigo varchar(10), pvm_descricao varchar(60));
CREATE TABLE porto_veiculo_modelo (pvmod_codigo_porto varchar(10), pvm_codigo varchar(10), pvmod_descricao varchar(100));
CREATE TABLE porto_clausulas (pc_codigo_porto varchar(3), pc_descricao varchar(78));
CREATE TABLE porto_bonus (pb_num_tarifa varchar(5), pb_classe_localizacao varchar(5), pb_classe_bonus varchar(5), pb_perc_bonus numeric(9,4));
CREATE TABLE porto_acessorios (pa_codigo_porto varchar(10), pa_descricao varchar(40), pa_referencia varchar(10), pa_tipo varchar(5));
CREATE TABLE porto_seguradoras (ps_codigo_porto varchar(10), ps_descricao varchar(20));
CREATE TABLE porto_tabela_fipe (ptf_codigo_porto varchar(10), pvmod_codigo_porto varchar(10), ptf_ano_modelo varchar(4), ptf_zero_km char(1),
  ptf_num_portas varchar(2), ptf_combustivel varchar(5));
CREATE TABLE allianz_veiculo_marca (avm_descricao varchar(60));
CREATE TABLE allianz_veiculo_modelo (avmod_codigo_allianz varchar(20), avmod_descricao varchar(100), avm_descricao varchar(60));
