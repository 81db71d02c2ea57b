-- The rows the program needs to start and to run its main paths: one user, the settings rows, the counters and
-- the transmittal categories. No transmittals, documents, types or orders: a user creates those.

-- The user of the LoginName setting (App.config). Shared/Tools.cs:60 reads LOGIN_ID (the id frmTransmittal.FormEvents.cs
-- requires), USER_NAME and SERVER_ID; frmAck.cs:82 ORIGIN_CODE ('I' internal), frmAck.cs:517 EXT_MAIL_ID,
-- frmTransmittal.ChecksAndTransactions.cs OUTLOOK_SIZE (MB a mail may attach), frmTransmittal.RevisionChecks.cs ATTACH_TRANSMITTAL_REPORT,
-- frmTransmittal.TemplateMapping.cs ENABLE_HEADER_FOOTER (0: Excel reports through MappingToExcelFileSSG).
insert into user_mstr (login_name, user_name, ext_mail_id, origin_code, userdisabled, server_id, outlook_size,
  attach_transmittal_report, enable_header_footer, is_admin)
values ('admin', 'admin', 'admin@localhost', 'I', 0, 1, 10, 0, 0, 1);

-- The server the user works on: frmMailTransmittalUI.cs:1835/2525 and frmTransmittal.DistributionAndMail.cs read its addresses
-- (the row must exist) for the links in mails; frmTransmittal.TemplateMapping.cs joins it into the report rows.
insert into server_mst (server_id, server_internal_ip) values (1, '127.0.0.1');

-- Settings. SMTP (frmTransmittal.CreateAndExternalMail.cs, frmMailTransmittalUI.cs:3237): the local sink on 127.0.0.1:2525, no
-- authentication, no password. PR_DEFAULT_COPIES frmTransmittal.PrintAndAttachedFiles.cs, FORMAT_CUST_LOV frmTransmittal.CustomValuesAndCirculation.cs,
-- TRANSPRINT_CUSTOMISED frmTransmittal.EditAndWorkspace.cs, FILES_RECENTLYOPENLIST frmSubmittalTransmital.SubmitOpenAndView.cs,
-- RESTRICTED_FILE_TYPES Shared/Tools.cs:230 (none), MAX_FILE_SIZE_MB Shared/Tools.cs:263 (no limit).
insert into sys_config (smtp_server_name, smtp_port, smtp_sender_id, is_smtp_auth_enabled, email_password,
  pr_default_copies, format_cust_lov, transprint_customised, files_recentlyopenlist, restricted_file_types, max_file_size_mb)
values ('127.0.0.1', 2525, 'transmittal@localhost', 0, '', 1, 0, 0, 10, '', 0);

-- Mail settings: frmTransmittal.CreateAndExternalMail.cs (external mail allowed, else release mails are not sent),
-- frmMailTransmittalUI.cs:2732 (report file named by transmittal number: no).
insert into config_mail (allow_external_mail, trans_docno_filename) values (1, 0);

-- Document settings and the file id counter: frmTransmittal.LifecycleStatus.cs ALLOW_STATUS_INDPNDNT_LCS;
-- Tools.GetNextID("NEXT_FILE_ID", "CONFIG_DOC") at frmTransmittal.Release.cs takes the next free file id.
insert into config_doc (allow_status_indpndnt_lcs, next_file_id) values (0, 1);

-- Counters of Tools.GetNextID (the next free id of each): NEXT_DOC_REV_ID frmMailTransmittalUI.cs:2918,
-- NEXT_TRANS_ID Nucleus_GateWay/cTransmittal.cs:142, NEXT_SUBMITTAL_ID Nucleus_GateWay/cSubmittal.cs:69,
-- NEXT_DOC_ID Document/DocForm.cs:50, NEXT_PDF_QUEUE_ID Nucleus_GateWay/cDocument.cs:78.
insert into sys_counters (next_doc_rev_id, next_trans_id, next_submittal_id, next_doc_id, next_pdf_queue_id)
values (1, 1, 1, 1, 1);

-- frmTransmittal.Release.cs (parts are not released with their documents), frmSubmittalTransmital.cs:354 (a submitted
-- submittal cannot be edited).
insert into config_part (rel_part_on_doc_rel) values (0);
insert into config_submittal (can_edit_in_submitted_status) values (0);

-- Transmittal categories: the window stops loading without them (CacheManager.GetFromCache("TRANSMITTAL_CATEGORY")
-- at frmTransmittal.FormEvents.cs, bound as TC_ID/TC_DESC). The ids are the ones the code compares with
-- (frmTransmittal.ShowTransmittal.cs: 1 receive back, 2 comments, 3 distribution) and the row order is the one
-- frmTransmittal.FormEvents.cs selects by index.
insert into transmittal_category (tc_id, tc_desc) values (1, 'Receive Back'), (2, 'Comments'), (3, 'Distribution');
